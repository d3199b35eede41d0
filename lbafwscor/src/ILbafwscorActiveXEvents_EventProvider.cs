/*
 * Bridges .NET event subscription to a COM connection point: every handler added for OnNewFrame or
 * OnOperationComplete gets its own sink helper, which is registered with Advise and kept, with its
 * cookie, in a shared list. The connection point is looked up lazily on an add when none is held,
 * and released once a removal empties the list, so a later add looks it up again. All add and
 * remove methods lock on the instance, so they never run at the same time on one provider.
 */
namespace lbafwscor
{
    using System;

    internal sealed partial class ILbafwscorActiveXEvents_EventProvider : System.IDisposable, ILbafwscorActiveXEvents_Event
    {
        /// <summary>
        /// Set once by the constructor; Init queries it each time the connection point must be
        /// found again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler; null before the first add and after the last removal.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not yet looked up or already released; the add methods test this to decide
        /// whether Init must run.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint point = null;
            // Interface ID of the outgoing event interface requested from the container.
            System.Guid iID = new System.Guid(new byte[] { 0xcd, 0x40, 0xe4, 0x33, 6, 0x95, 7, 0x44, 0x9e, 0x2a, 100, 0xe8, 0xae, 0xab, 6, 0x77 });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref iID, out point);
            this.m_ConnectionPoint = point;
            // A fresh empty list goes with each new connection point, so cookies from a released
            // point are never kept.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public void add_OnNewFrame(ILbafwscorActiveXEvents_OnNewFrameEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int num;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // Each handler gets its own helper and its own Advise cookie, even when the same
                // delegate is added twice.
                ILbafwscorActiveXEvents_SinkHelper helper = new ILbafwscorActiveXEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out num);
                helper.m_dwCookie = num;
                helper.m_OnNewFrameDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_OnNewFrame(ILbafwscorActiveXEvents_OnNewFrameEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    // The count is read before any removal; breaking after the first match keeps
                    // the loop from running past the shortened list.
                    for (int i = 0; i < count; i++)
                    {
                        ILbafwscorActiveXEvents_SinkHelper helper = (ILbafwscorActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Only the first helper whose delegate equals the handler is removed, so a
                        // delegate added twice needs two removals.
                        if ((helper.m_OnNewFrameDelegate != null) && helper.m_OnNewFrameDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Count was taken before RemoveAt, so 1 means the list is now empty:
                            // with two handlers added, the first removal sees 2 and keeps the
                            // point, the second sees 1 and releases it.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void add_OnOperationComplete(ILbafwscorActiveXEvents_OnOperationCompleteEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int num;
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                ILbafwscorActiveXEvents_SinkHelper helper = new ILbafwscorActiveXEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out num);
                helper.m_dwCookie = num;
                helper.m_OnOperationCompleteDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_OnOperationComplete(ILbafwscorActiveXEvents_OnOperationCompleteEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ILbafwscorActiveXEvents_SinkHelper helper = (ILbafwscorActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Same matching as remove_OnNewFrame, but on the completion delegate;
                        // helpers holding only a frame delegate are skipped.
                        if ((helper.m_OnOperationCompleteDelegate != null) && helper.m_OnOperationCompleteDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        public ILbafwscorActiveXEvents_EventProvider(object container)
        {
            // The cast throws if the object is not a connection point container, so a wrong object
            // fails here rather than on the first add.
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) container;
        }

        public void Dispose()
        {
            // Finalization is suppressed only after Unadvise returns.
            this.Unadvise();
            System.GC.SuppressFinalize(this);
        }
    }
}
