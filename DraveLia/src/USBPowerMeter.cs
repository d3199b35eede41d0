/*
 * Drives a FieldMax II USB meter through the Fieldmax2DLLServerNET COM library behind the ISerial
 * interface used by the serial meters. The constructor creates the library's listener and scan
 * objects, makes a cFM2Notify its event sink and starts the USB change scan; if COM fails, those
 * objects are nulled and the meter stays disconnected. Meter add and remove callbacks update the
 * notifier's meter list and, through MeterConnected, set connected and raise
 * USBPowerMeterConnectionEvent. A ProbeAdded callback selects the device and, through
 * DevicesReady, starts the data scan. MeasurementData callbacks then reach DataArrived, which sets
 * the flag ReadPower waits on.
 */
using System;
using System.Collections;
using Fieldmax2DLLServerNET;

using CommsLibrary;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.IO;

namespace DraveLia
{
    [ComVisible(false)]
    public class USBPowerMeter : ISerial
    {
        [ComVisible(false)]
        public enum types { FieldMaxII }

        /// <summary>
        /// Raised after each meter add or remove callback, once connected has been updated from the
        /// meter list.
        /// </summary>
        public event USBPowerMeterConnectionDelegate USBPowerMeterConnectionEvent;

        /// <summary>
        /// Event sink handed to the COM listener. It keeps the latest device list and meter names,
        /// and forwards the library's callbacks as the plain .NET events that USBPowerMeter
        /// subscribes to.
        /// </summary>
        private class cFM2Notify : Fieldmax2DLLServerNET.IFM2DeviceEvents, Fieldmax2DLLServerNET._IFM2DeviceEvents
        {
            private string m_CallbackEvent;
            private string m_CallbackMessage;
            private short m_DeviceIndex;
            private string m_SerialNumber;
            private int m_ZeroDeviceTimeoutCounter;
            public delegate void MeterConnectionEvent(bool meterIsAdded);
            public event MeterConnectionEvent MeterAdded;
            public Fieldmax2DLLServerNET.cFM2Devices m_DeviceList;
            /// <summary>
            /// Holds one "FieldMaxII " plus serial number string per attached meter; its count
            /// decides connected.
            /// </summary>
            public ArrayList meters = new ArrayList();
            public int selectedDeviceIndex;
            public Fieldmax2DLLServerNET._IFM2Device selectedDevice;

            public void DisplayErrorToClient()
            {
            }
            public delegate void DataArrivedEvent(double data);
            public event DataArrivedEvent DataIsHere;
            /// <summary>
            /// Set by the first ProbeAdded callback; measurement data is forwarded only after that,
            /// and the outer class's reads return false until then.
            /// </summary>
            public bool devicesReady;

            //
            // PURPOSE: reacts to data event notifications from the server. We check the event type and perform accordingly.
            //
            public void NotifyData(Fieldmax2DLLServerNET.IFM2DeviceEvents CallbackData)
            {
                if (CallbackData.CallbackEvent == "PowerOn")
                {
                }//do nothing, we just wait for data in this application
                else if (CallbackData.CallbackEvent == "ProbeAdded")
                {

                    // Item takes its key by ref string, so the index is converted to a string.
                    // selectedDeviceIndex stays 0 unless set from outside, which picks the first
                    // device from the list stored by the last status callback.
                    string idx = selectedDeviceIndex.ToString();
                    selectedDevice = m_DeviceList.Item(ref idx);
                    devicesReady = true;
                    if (DevicesAreReady != null)
                        DevicesAreReady();

                }
                else if (CallbackData.CallbackEvent == "MeasurementData")
                {
                    // Forwards the device's LastData rather than anything in the callback object,
                    // and only once ProbeAdded has chosen selectedDevice.
                    if (devicesReady && (DataIsHere != null))
                        DataIsHere(selectedDevice.LastData);

                }
            }

            //
            // PURPOSE: receives device attachment/unattachment notification events from the server. We note these events and store the device list
            //
            public delegate void DevicesReadyEvent();
            public event DevicesReadyEvent DevicesAreReady;

            public void NotifyDeviceStatus(Fieldmax2DLLServerNET.IFM2DeviceEvents CallbackData, Fieldmax2DLLServerNET.cFM2Devices DeviceList)
            {
                // Replaced on every status callback; ProbeAdded and Close read whatever list came
                // last.
                m_DeviceList = DeviceList;
                if (CallbackData.CallbackEvent == "MeterAdded")
                {
                    // Add the new device
                    meters.Add("FieldMaxII " + m_SerialNumber);
                    // The same event serves both cases: true here for an added meter, false below
                    // for a removed one.
                    if (MeterAdded != null) MeterAdded(true);
                }
                else if (CallbackData.CallbackEvent == "MeterRemoved")
                {
                    // Remove the device from the list
                    string meterText = "FieldMaxII " + m_SerialNumber;
                    // Finds the entry by rebuilding the same text used when it was added.
                    int i = meters.IndexOf(meterText);
                    meters.RemoveAt(i);
                    if (MeterAdded != null) MeterAdded(false);
                }
            }

            public void DisplayZeroDeviceProgressToClient()
            {
            }

            // Property to set and get the CallbackEvent variable
            public string CallbackEvent
            {
                get { return m_CallbackEvent; }
                set { m_CallbackEvent = value; }
            }

            // Property to set and get the CallbackMessage variable
            public string CallbackMessage
            {
                get { return m_CallbackMessage; }
                set { m_CallbackMessage = value; }
            }

            // Property to set and get the DeviceIndex variable
            public short DeviceIndex
            {
                get { return m_DeviceIndex; }
                set { m_DeviceIndex = value; }
            }

            // Property to set and get the SerialNumber variable
            public string SerialNumber
            {
                get { return m_SerialNumber; }
                set { m_SerialNumber = value; }
            }

            // Property to set the ZeroDeviceTimeoutCounter variable
            public short ZeroDeviceTimeoutCounter
            {
                set { m_ZeroDeviceTimeoutCounter = value; }
            }
        }

        /// <summary>
        /// Public view of Connected; MeterConnected sets it and Close clears it.
        /// </summary>
        public bool connected { get { return Connected; } set { Connected = value; } }

        private bool Connected = false;
        bool isOpen = false;
        public bool IsOpen { get { return false; } set { isOpen = value; } }
        /// <summary>
        /// There is no port, so these interface members report fixed values and ignore assignments.
        /// </summary>
        public string PortName { get { return "USB PowerMeter"; } set { } }
        public string IPAddress { get { return "0.0.0.0"; } set { } }
        public int BaudRate { get { return 0; } set { } }
        public string promptText { get { return ""; } }
        /// <summary>
        /// Bounds, in milliseconds, how long ReadPower waits for a measurement callback.
        /// </summary>
        private int readTimeout = 200;
        public int ReadTimeout { get { return readTimeout; } set { readTimeout = value; } }
        public DateTime lastReply { get { return DateTime.Now; } set { } }
        private DateTime _lastQuery = DateTime.Now;
        /// <summary>
        /// Updated only by ReadPower, when it asks the device for a new measurement.
        /// </summary>
        public DateTime lastQuery { get { return _lastQuery; } set { } }

        public System.Collections.ArrayList MeterList
        {
            get
            {
                // An empty list is returned when the library could not be started or Close has
                // run, both of which leave the listener null.
                if (FieldMax2Listener != null)
                    return NotifyMe.meters;
                else
                    return new System.Collections.ArrayList();
            }
        }

        public int SelectedMeter
        {
            set
            {
                int index = NotifyMe.meters.Count;
            }
        }

        // These are part of the FieldMaxII Library as a COM object.
        private Fieldmax2DLLServerNET.cFM2Listener FieldMax2Listener;
        private Fieldmax2DLLServerNET._IFM2Listener ThisListener;
        private Fieldmax2DLLServerNET.cFM2ScanUSBForChange ScanUSBForChange;
        private Fieldmax2DLLServerNET.cFM2ScanForData ScanForData;
        private Fieldmax2DLLServerNET._IFM2Device ThisDevice;

        /// <summary>
        /// Created only when the listener was created; unhooked and dropped by Close.
        /// </summary>
        private cFM2Notify NotifyMe;

        public int selectedMeter;
        public types type;
        double readPower;
        /// <summary>
        /// Set by DataArrived on a callback and cleared by ReadPower after each wait.
        /// </summary>
        bool receivedMeasurement = false;

        public USBPowerMeter()
        {
            // A COMException, such as when the library is not registered, leaves FieldMax2Listener
            // null, so the setup below is skipped.
            try
            {
                // create the interface to the actual USB FieldMax device using the FieldMax2 library
                FieldMax2Listener = new Fieldmax2DLLServerNET.cFM2Listener();
                ThisListener = FieldMax2Listener;
                ScanUSBForChange = new Fieldmax2DLLServerNET.cFM2ScanUSBForChange();
                ScanForData = new Fieldmax2DLLServerNET.cFM2ScanForData();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                string message = ex.Message;
            }

            // if it worked then setup and start the callbacks
            if (FieldMax2Listener != null)
            {
                NotifyMe = new cFM2Notify();
                // The sink is registered before the scan starts, so the first attach callbacks can
                // reach it.
                FieldMax2Listener.DeviceEvents = NotifyMe;
                NotifyMe.MeterAdded += new cFM2Notify.MeterConnectionEvent(MeterConnected);
                NotifyMe.DevicesAreReady += new cFM2Notify.DevicesReadyEvent(DevicesReady);
                try
                {
                    ScanUSBForChange.CheckTimer(ref ThisListener);
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    string message = ex.Message;    // failed to connect
                    // On failure the listener and scan objects are dropped and the handlers
                    // removed. This makes MeterList empty and stops Close from calling StopTimer
                    // on null objects. Removing with a new delegate works because delegates
                    // compare equal when target and method match.
                    FieldMax2Listener = null;       // report that the connection is null
                    NotifyMe.MeterAdded -= new cFM2Notify.MeterConnectionEvent(MeterConnected);
                    NotifyMe.DevicesAreReady -= new cFM2Notify.DevicesReadyEvent(DevicesReady);
                    ScanUSBForChange = null;
                    ScanForData = null;
                }
            }
        } // USBPowerMeter ctor


        /// <summary>
        /// Does not connect by itself: connected only becomes true through the meter-added
        /// callback, so Open before that changes nothing.
        /// </summary>
        public void Open()
        {
            // Connect to the USB device if we haven't already by a callback from the cFM2Listener class.
            if (Connected == true)
                IsOpen = Connected;
        } // Open

        public void Close()
        {
            if (NotifyMe != null)
            {
                // Handlers are removed first, so no callback can set connected again during
                // teardown.
                NotifyMe.MeterAdded -= new cFM2Notify.MeterConnectionEvent(MeterConnected);
                NotifyMe.DevicesAreReady -= new cFM2Notify.DevicesReadyEvent(DevicesReady);
                if (NotifyMe.m_DeviceList != null)
                {
                    // Closes the USB drivers of every device in the last list the library sent.
                    foreach (Fieldmax2DLLServerNET.IFM2Device Item in NotifyMe.m_DeviceList)
                    {
                        Item.CloseAllUSBDeviceDrivers(Item.DeviceHandle);
                    }
                }
            }
            // Both scan objects exist only while the listener does, so the timers are stopped only
            // then.
            if (FieldMax2Listener != null)
            {
                ScanUSBForChange.StopTimer();
                ScanForData.StopTimer();
            }
            // Only the constructor creates these objects, so a closed instance stays disconnected.
            NotifyMe = null;
            ScanForData = null;
            ScanUSBForChange = null;
            FieldMax2Listener = null;
            ThisListener = null;
            ThisDevice = null;
            Connected = false;
        } // Close

        public bool ReadPower(out float power)
        {
            if (connected)
            {
                if (NotifyMe.devicesReady)
                {
                    _lastQuery = DateTime.Now;
                    try
                    {
                        // Asks the device for a new measurement, then spins for up to readTimeout
                        // ms (200 by default) until DataArrived sets the flag.
                        ThisDevice.RestartBatch();
                        DateTime start = DateTime.Now;
                        do
                        {
                            if (receivedMeasurement)
                                break;
                        } while ((DateTime.Now - start).TotalMilliseconds < readTimeout);
                        // The flag is cleared and LastData read whether or not a callback came, so
                        // a timeout still returns true with the device's latest value. No
                        // powerOffset is applied here.
                        receivedMeasurement = false;
                        power = (float)ThisDevice.LastData;
                    }
                    catch
                    {
                        // Any COM failure during the request or read gives 0 and false.
                        power = 0f;
                        return false;
                    }
                }
                else
                {
                    power = 0f;
                    return false;
                }
            }
            else
            {
                power = 0f;
                return false;
            }
            return true;
        } // ReadPower

        public bool ReadPosition(out double x, out double y)
        {
            // USB Power Meters do not do this
            x = y = 0;
            return true;
        }

        public bool ReadWavelength(out float Nm)
        {
            Nm = 0;
            if (connected)
            {
                if (NotifyMe.devicesReady)
                {
                    // Reads the device's wavelength property directly, without asking for a new
                    // measurement; 0 and false when not connected or not ready.
                    Nm = (float)ThisDevice.Wavelength;
                }
                else
                    return false;
            }
            else
                return false;

            return true;
        }

        private void MeterConnected(bool meterIsAdded)
        {
            // ASSUMPTION: only 1 meter exists in the meters array list; otherwise readpower, etc don't know which one to read from!
            connected = NotifyMe.meters.Count > 0;
            // raise the delegate
            if (USBPowerMeterConnectionEvent != null)
                USBPowerMeterConnectionEvent();
        }
        private void DevicesReady()
        {
            // Runs on each ProbeAdded: takes the device the notifier chose, subscribes to its data
            // and starts the data scan on the current device list.
            ThisDevice = NotifyMe.selectedDevice;
            NotifyMe.DataIsHere += new cFM2Notify.DataArrivedEvent(DataArrived);

            ScanForData.CheckTimer(ref NotifyMe.m_DeviceList);
        }

        void DataArrived(double lastData)
        {
            // Runs from the library callback; the flag is what ReadPower's wait loop checks.
            readPower = lastData;
            receivedMeasurement = true;
        }

        public delegate void USBPowerMeterConnectionDelegate();

        /// <summary>
        /// Starts a measurement without waiting; the result comes back through DataArrived.
        /// </summary>
        public void GetMeasurement()
        {
            if (connected)
            {
                if (NotifyMe.devicesReady)
                {
                    ThisDevice.RestartBatch();
                }
            }
        }

        /// <summary>
        /// The meter takes no text commands, so the interface's command and query members do
        /// nothing and report success with empty or zero results. Generic code querying through
        /// ISerial therefore gets 0 or "" rather than false.
        /// </summary>
        public bool SendCommand(string command)
        {
            return true;
        }

        public bool Transaction(string command, out string reply)
        {
            reply = "";
            return true;
        }

        public bool Transaction(string command, Stream stream, out string reply)
        {
            return Transaction(command, out reply); // USB Meter doesn't support data
        }

        public bool GetParam(string query, out string param)
        {
            param = "";
            return true;
        }

        public bool GetParam(string query, out int param)
        {
            param = 0;
            return true;
        }

        public bool GetParam(string query, out float param)
        {
            param = 0;
            return true;
        }

        /// <summary>
        /// The raw I/O members are empty as well; Read and ReadByte report 0 and ReadLine an empty
        /// line.
        /// </summary>
        public void WriteLine(string text)
        {
        }

        public string ReadLine()
        {
            return "";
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

        /// <summary>
        /// The meter takes no text commands, so this is as much a no-op as Transaction.
        /// </summary>
        public bool SetParam(string command, float value, string format, out string reply)
        {
            return Transaction(command, out reply);
        }

        /// <summary>
        /// GetMutex never waits, so the timeout is only kept.
        /// </summary>
        public int MutexTimeout { get; set; } = -1;
        public int DefaultMutexTimeout { get { return -1; } }

        /// <summary>
        /// Returns at once without locking, so concurrent callers are not serialised and
        /// ReleaseMutex has nothing to undo.
        /// </summary>
        public bool GetMutex()
        {
            return true;
        }

        public void ReleaseMutex()
        {
        }
    }// USBPowerMeter
}
