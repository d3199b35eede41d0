using System;
using System.Runtime.InteropServices;

namespace lbafwscor
{
	/// <summary>
	/// The coclass interface of the camera control: creating it with new makes an
	/// LbafwscorActiveXClass, which needs the vendor's ActiveX registered (Windows only; elsewhere
	/// the creation throws). QuantPeakLocX, QuantPeakLocY and Bitmap are read by the ThermaTrack
	/// sweep; ILbafwscorActiveX as decompiled lost them, so their dispatch IDs are not known.
	/// </summary>
	[ComImport, Guid("22258851-FF68-40ce-8CE9-E738A750A89A"), CoClass(typeof(LbafwscorActiveXClass))]
	public interface LbafwscorActiveX : ILbafwscorActiveX, ILbafwscorActiveXEvents_Event
	{
		double QuantPeakLocX { get; }

		double QuantPeakLocY { get; }

		/// <summary>
		/// An Int32[]: 10 header values, 256 palette entries, then the pixel bytes packed four to
		/// an int.
		/// </summary>
		object Bitmap { get; }
	}

	/// <summary>
	/// The events of ILbafwscorActiveXEvents as .NET events; the provider connects them to the
	/// control's connection point.
	/// </summary>
	[ComVisible(false), ComEventInterface(typeof(ILbafwscorActiveXEvents), typeof(ILbafwscorActiveXEvents_EventProvider))]
	public interface ILbafwscorActiveXEvents_Event
	{
		event ILbafwscorActiveXEvents_OnNewFrameEventHandler OnNewFrame;

		event ILbafwscorActiveXEvents_OnOperationCompleteEventHandler OnOperationComplete;
	}
}
