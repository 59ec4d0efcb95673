using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace READERDEMO
{
    /// <summary>
    /// The clean-up half of the event provider: every sink still advised is unadvised and the
    /// connection point released, when the provider is disposed or, failing that, collected.
    /// </summary>
    internal sealed partial class ILorbevelReaderEvents_EventProvider
    {
        /// <summary>
        /// Runs when the provider is collected without having been disposed.
        /// </summary>
        ~ILorbevelReaderEvents_EventProvider()
        {
            UnadviseAll();
        }

        /// <summary>
        /// Unadvises each remaining sink by its cookie and releases the connection point, leaving
        /// the provider as before its first subscription. Failures are swallowed: at that point
        /// the server may already be gone.
        /// </summary>
        private void UnadviseAll()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                try
                {
                    if (m_aEventSinkHelpers != null)
                    {
                        foreach (ILorbevelReaderEvents_SinkHelper sink in m_aEventSinkHelpers)
                        {
                            m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        }
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                }
                catch (Exception)
                {
                }
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
