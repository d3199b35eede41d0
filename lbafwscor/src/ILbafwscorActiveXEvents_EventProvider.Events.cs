namespace lbafwscor
{
    // The event interface's events, on the decompiled add_/remove_ methods, and the clean-up
    // that Dispose runs (tlbimp's provider does it in Finalize).
    internal sealed partial class ILbafwscorActiveXEvents_EventProvider
    {
        event ILbafwscorActiveXEvents_OnNewFrameEventHandler ILbafwscorActiveXEvents_Event.OnNewFrame
        {
            add { add_OnNewFrame(value); }
            remove { remove_OnNewFrame(value); }
        }

        event ILbafwscorActiveXEvents_OnOperationCompleteEventHandler ILbafwscorActiveXEvents_Event.OnOperationComplete
        {
            add { add_OnOperationComplete(value); }
            remove { remove_OnOperationComplete(value); }
        }

        ~ILbafwscorActiveXEvents_EventProvider()
        {
            Unadvise();
        }

        // Disconnects every sink still advised and releases the connection point.
        private void Unadvise()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (ILbafwscorActiveXEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
