/*
 * Declares the managed side of a COM ActiveX control: a dispatch interface of control calls, an
 * IDispatch event interface, two delegate types matching its events, and a coclass that ties them
 * together. The sink helper implements the event interface and relays each incoming callback to
 * the delegate stored in its public fields, so a caller attaches a handler by assigning the
 * matching field. The coclass names the event interface as its event source.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace lbafwscor
{
	/// <summary>
	/// With ClassInterfaceType.None, COM callers reach this class only through the event interface
	/// it implements, and the hidden flag keeps it out of type library browsers.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class ILbafwscorActiveXEvents_SinkHelper : ILbafwscorActiveXEvents
	{
			public ILbafwscorActiveXEvents_OnNewFrameEventHandler m_OnNewFrameDelegate;

			public ILbafwscorActiveXEvents_OnOperationCompleteEventHandler m_OnOperationCompleteDelegate;

			/// <summary>
			/// Set to zero by the constructor; nothing else in this class reads or writes it.
			/// </summary>
			public int m_dwCookie;

			public void OnNewFrame()
			{
				// A null delegate means no handler is assigned, so the event is dropped without
				// throwing.
				if (this.m_OnNewFrameDelegate != null)
				{
					this.m_OnNewFrameDelegate();
				}
			}

			public void OnOperationComplete(int flag)
			{
				// Passes the flag through unchanged and, like OnNewFrame, does nothing when no
				// handler is set.
				if (this.m_OnOperationCompleteDelegate != null)
				{
					this.m_OnOperationCompleteDelegate(flag);
				}
			}
			/// <summary>
			/// Because the constructor is internal, only code in this assembly can create sinks,
			/// and all three fields start cleared.
			/// </summary>
			internal ILbafwscorActiveXEvents_SinkHelper()
			{
				this.m_dwCookie = 0;
				this.m_OnNewFrameDelegate = null;
				this.m_OnOperationCompleteDelegate = null;
			}
	}
	[ComImport, TypeLibType(4160), Guid("22258851-FF68-40ce-8CE9-E738A750A89A")]
	public interface ILbafwscorActiveX
	{
		[DispId(2)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		int Open();

		[DispId(3)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		int Start();

		[DispId(4)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		void Stop();

		[DispId(5)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		int Ultracal();

		[DispId(6)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		void ResetStatistics();

		[DispId(7)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		int LoadConfig([In, MarshalAs(UnmanagedType.BStr)] string filename);

		/// <summary>
		/// Dispatch id -552 is the standard COM id for an About box method.
		/// </summary>
		[DispId(-552)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		void AboutBox();

		[DispId(12)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		int OpenIndex([In] int index);
	}
	/// <summary>
	/// InterfaceType 2 marks this as a pure IDispatch interface, so events arrive by dispatch id,
	/// and ids 1 and 2 must match those the control fires.
	/// </summary>
	[ComImport, TypeLibType(4096), Guid("33E440CD-9506-4407-9E2A-64E8AEAB0677"), InterfaceType(2)]
	public interface ILbafwscorActiveXEvents
	{
		/// <summary>
		/// PreserveSig keeps the call as a plain void method instead of turning a failing HRESULT
		/// into an exception.
		/// </summary>
		[PreserveSig]
		[DispId(1)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnNewFrame();

		[PreserveSig]
		[DispId(2)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnOperationComplete([In] int flag);
	}
	[ComVisible(false)]
	public delegate void ILbafwscorActiveXEvents_OnNewFrameEventHandler();
	[ComVisible(false)]
	public delegate void ILbafwscorActiveXEvents_OnOperationCompleteEventHandler([In] int flag);
	/// <summary>
	/// The ComSourceInterfaces string names the event interface by its full name, in a
	/// null-separated list that ends with a double null.
	/// </summary>
	[ComImport, Guid("3DA69220-36E5-4470-8B66-22BDFE15FC98"), ComSourceInterfaces("lbafwscor.ILbafwscorActiveXEvents\0\0"), TypeLibType((short)2), ClassInterface((short)0)]
	public class LbafwscorActiveXClass : ILbafwscorActiveX, LbafwscorActiveX, ILbafwscorActiveXEvents_Event
	{
		/// <summary>
		/// These extern members forward to the COM object, and their dispatch ids repeat those of
		/// ILbafwscorActiveX, so both views invoke the same methods.
		/// </summary>
		[DispId(2)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int Open();

		[DispId(3)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int Start();

		[DispId(4)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void Stop();

		[DispId(5)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int Ultracal();

		[DispId(6)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void ResetStatistics();

		[DispId(7)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int LoadConfig([In, MarshalAs(UnmanagedType.BStr)] string filename);

		[DispId(-552)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern void AboutBox();

		[DispId(12)]
		[MethodImplAttribute(MethodImplOptions.InternalCall)]
		public virtual extern int OpenIndex([In] int index);

		// The members of the coclass interface LbafwscorActiveX beyond ILbafwscorActiveX.
		public virtual extern double QuantPeakLocX { [MethodImplAttribute(MethodImplOptions.InternalCall)] get; }
		public virtual extern double QuantPeakLocY { [MethodImplAttribute(MethodImplOptions.InternalCall)] get; }
		/// <summary>
		/// Typed as object, so callers must cast the returned value themselves.
		/// </summary>
		public virtual extern object Bitmap { [MethodImplAttribute(MethodImplOptions.InternalCall)] get; }
		/// <summary>
		/// The signatures of the two events match the two delegate types declared above.
		/// </summary>
		public virtual extern event ILbafwscorActiveXEvents_OnNewFrameEventHandler OnNewFrame;
		public virtual extern event ILbafwscorActiveXEvents_OnOperationCompleteEventHandler OnOperationComplete;
	}
}
