// Stand-in for Fieldmax2DLLServerNET, the COM driver of the FieldMax II USB power meter.
// It is a device driver with no device here: every object can be created and its timers started
// and stopped, but no meter is ever found, so no callback is ever made and the device list stays
// empty. Only the members DraveLia's USBPowerMeter uses are here.
using System;
using System.Collections;

namespace Fieldmax2DLLServerNET
{
    // Event data the driver hands to the client's sink.
    public interface IFM2DeviceEvents
    {
        string CallbackEvent { get; set; }
        string CallbackMessage { get; set; }
        short DeviceIndex { get; set; }
        string SerialNumber { get; set; }
        short ZeroDeviceTimeoutCounter { set; }
    }

    // The client's sink: the calls the driver makes when meters come and go or data arrives.
    public interface _IFM2DeviceEvents
    {
        void NotifyData(IFM2DeviceEvents CallbackData);
        void NotifyDeviceStatus(IFM2DeviceEvents CallbackData, cFM2Devices DeviceList);
        void DisplayErrorToClient();
        void DisplayZeroDeviceProgressToClient();
    }

    public interface _IFM2Listener
    {
    }

    // Holds the client's sink.
    public class cFM2Listener : _IFM2Listener
    {
        public _IFM2DeviceEvents DeviceEvents { get; set; }
    }

    // Watches USB for meters being attached or removed; with no meter here it never reports one.
    public class cFM2ScanUSBForChange
    {
        public void CheckTimer(ref _IFM2Listener Listener) { }
        public void StopTimer() { }
    }

    // Polls the listed meters for measurements; with no meter here there is nothing to poll.
    public class cFM2ScanForData
    {
        public void CheckTimer(ref cFM2Devices Devices) { }
        public void StopTimer() { }
    }

    // The attached meters: always none.
    public class cFM2Devices : IEnumerable
    {
        public _IFM2Device Item(ref string Index)
        {
            throw new ArgumentException("No FieldMax II meter is attached.", nameof(Index));
        }

        public IEnumerator GetEnumerator() => new IFM2Device[0].GetEnumerator();
    }

    // One meter, as read by the client.
    public interface _IFM2Device
    {
        double LastData { get; }
        double Wavelength { get; }
        void RestartBatch();
    }

    // One meter, as enumerated from cFM2Devices.
    public interface IFM2Device
    {
        int DeviceHandle { get; }
        void CloseAllUSBDeviceDrivers(int DeviceHandle);
    }
}
