/*
 * Connects the events of a COM source object to .NET events. The constructor keeps the source as a
 * connection-point container. The first handler added to any of the twelve events looks up one
 * connection point and creates one list of sink helpers, and all events share both. Each add
 * registers a fresh helper with Advise, stores the returned cookie on it, and puts the handler in
 * that helper's field for the event. Each remove finds the first helper whose field for that event
 * equals the handler, then unadvises it by cookie. When that helper was the last one, remove
 * releases the connection point and drops the list, so the next add reconnects. Every accessor
 * locks the provider instance, and Dispose calls UnadviseAll.
 */
namespace READERDEMO {
    internal sealed partial class ILorbevelReaderEvents_EventProvider : ILorbevelReaderEvents_Event, System.IDisposable {
        /// <summary>
        /// The source object, viewed as a connection-point container. It is set once in the
        /// constructor and queried by Init each time the connection point has to be looked up
        /// again.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One list of ILorbevelReaderEvents_SinkHelper entries shared by all twelve events, one
        /// entry per add that succeeded. It is null before the first add and again after the last
        /// remove, and every non-null state pairs with a non-null m_ConnectionPoint.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The connection point on which every helper is advised. A null value is the "not
        /// connected" test that each add accessor checks before registering.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Runs only from an add accessor, under the instance lock, when m_ConnectionPoint is null.
        /// At that moment the list is null as well, so nothing is discarded when Init replaces it.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPointLocal = null;
            // The Guid(byte[]) constructor needs exactly 16 bytes. The resulting identifier names
            // the outgoing interface that the container is asked to supply a connection point for.
            System.Guid tmpguid = new System.Guid(new byte[] { 0x24, 0xb6, 0x9c, 0xa2, 0x17, 0xde, 0x48, 0x48, 0x87, 0x57, 0x0e, 0x60, 0x10, 0x5d, 0x48, 0xf2 });
            // If the container does not support that interface, this call throws. Both fields then
            // stay null, no helper is advised, and the next add simply calls Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpguid, out connectionPointLocal);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)connectionPointLocal;
            // A fresh empty list is created only after the lookup succeeds, so the list never
            // exists without a connection point.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every event below follows this same add/remove pattern and differs only in which helper
        /// field it sets and compares. This event uses m_OnNotificationOpticalDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnNotificationOpticalEventHandler OnNotificationOptical {
            add {
                // All twelve events share the connection point and the list, so one lock on the
                // instance serialises every add and remove. Without it, two adds could both see a
                // null connection point and both run Init.
                lock (this) {
                    // Lazy connect: the source is not contacted until some handler is added.
                    if (m_ConnectionPoint == null)
                        Init();
                    // Each add creates its own helper, even for a handler that is already
                    // registered. Adding the same handler twice gives two helpers, two cookies,
                    // and two callbacks per event.
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // Advise hands the helper to the source as the sink object and returns a
                    // cookie that identifies this one registration. That cookie is the only key
                    // Unadvise accepts later.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    // Only this event's field is assigned on the helper. The matching remove
                    // accessor relies on this field to tell this helper apart from helpers created
                    // for the other events.
                    tmpRCWHelper.m_OnNotificationOpticalDelegate = value;
                    // The helper is recorded only after Advise returned. If Advise throws, the
                    // list is unchanged and no cookie is lost.
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    // A null list means no handler was ever added, or every handler has been
                    // removed. Removing in that state does nothing.
                    if (m_aEventSinkHelpers != null) {
                        // The count covers helpers for all events, not just this one. For example,
                        // two optical handlers plus one RFID handler give cUsed = 3.
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                // The cast cannot fail, because the add accessors only ever put
                                // sink helpers into the list.
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                // Delegate equality compares target and method, so a new delegate
                                // for the same instance method matches the stored one. A helper
                                // created for a different event is skipped by the null check on
                                // this field, and a null value never matches.
                                if ((tmpSinkHelper.m_OnNotificationOpticalDelegate != null) && (tmpSinkHelper.m_OnNotificationOpticalDelegate.Equals(value))) {
                                    // The helper is removed from the list before Unadvise. The
                                    // loop breaks straight after, so the index shift caused by
                                    // RemoveAt never affects later iterations.
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    // The stored cookie tells the source which sink to stop
                                    // calling. Other helpers keep receiving callbacks.
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // cUsed was taken before RemoveAt, so a value of 1 means the
                                    // list is now empty. With cUsed = 3 the list drops to 2
                                    // entries and the connection point is kept.
                                    if (1 >= cUsed) {
                                        // Releasing the runtime wrapper of the connection point
                                        // ends this provider's hold on it once no sinks remain.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        // Resetting both fields together restores the "not
                                        // connected" state, so the next add runs Init and builds a
                                        // new list.
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    // Only the first matching helper is removed per call. A
                                    // handler that was added twice needs two removes before both
                                    // of its cookies are unadvised.
                                    break;
                                }
                                // If the handler is not found, the loop ends at cUsed without
                                // touching the list or the connection point.
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnNotificationRFIDDelegate. Its helpers sit in the shared list
        /// next to the helpers of every other event.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnNotificationRFIDEventHandler OnNotificationRFID {
            add {
                lock (this) {
                    // Whichever event is added first triggers Init. Adding an RFID handler after
                    // an optical one reuses the existing connection point.
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // Every event registers through the same connection point, so each added
                    // handler of any event is a separate sink, each with its own cookie.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnNotificationRFIDDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        // Example: one RFID helper and no others gives cUsed = 1. Removing that
                        // handler then also releases the connection point.
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                // A helper added for another event is passed over here, because
                                // only its own event's field was assigned at add time.
                                if ((tmpSinkHelper.m_OnNotificationRFIDDelegate != null) && (tmpSinkHelper.m_OnNotificationRFIDDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnResultReadyDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnResultReadyEventHandler OnResultReady {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // If the source rejects this sink, the exception leaves before the cookie is
                    // stored, and the list keeps its previous entries.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnResultReadyDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        // The scan is linear over all events' helpers. Removal cost grows with the
                        // total number of handlers registered on the provider.
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnResultReadyDelegate != null) && (tmpSinkHelper.m_OnResultReadyDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // Example: three helpers exist and this remove matches one of
                                    // them. cUsed is 3, so only the matching helper is unadvised
                                    // and the connection stays open for the other two.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnPassiveAuthenticationDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnPassiveAuthenticationEventHandler OnPassiveAuthentication {
            add {
                lock (this) {
                    // Under the lock, a handler added here right after the last remove of another
                    // event sees null and reconnects via Init.
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnPassiveAuthenticationDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    // Removing a handler that was never added, or removing after everything was
                    // released, leaves all state as it was.
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnPassiveAuthenticationDelegate != null) && (tmpSinkHelper.m_OnPassiveAuthenticationDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // The release happens at most once per connection. After it,
                                    // m_aEventSinkHelpers is null, so further removes exit at the
                                    // null check.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnTerminalAuthenticationDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnTerminalAuthenticationEventHandler OnTerminalAuthentication {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // The cookie returned here is unique to this helper, so unadvising it leaves
                    // other registrations of the same handler intact.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnTerminalAuthenticationDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                // A multicast delegate matches only a stored delegate with an
                                // equal invocation list, so removing one part of a combined
                                // handler does not match here.
                                if ((tmpSinkHelper.m_OnTerminalAuthenticationDelegate != null) && (tmpSinkHelper.m_OnTerminalAuthenticationDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnProcessingFinishedDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnProcessingFinishedEventHandler OnProcessingFinished {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnProcessingFinishedDelegate = value;
                    // Handlers stay in the list in the order they were added. This matters because
                    // remove takes the earliest match.
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnProcessingFinishedDelegate != null) && (tmpSinkHelper.m_OnProcessingFinishedDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // The threshold is the total count of all events' helpers. One
                                    // handler left on any other event keeps the connection point
                                    // alive.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnRFIDRequestDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnRFIDRequestEventHandler OnRFIDRequest {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    // Which helper field holds the handler is the only thing that ties a
                    // registration to this event when it is removed.
                    tmpRCWHelper.m_OnRFIDRequestDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnRFIDRequestDelegate != null) && (tmpSinkHelper.m_OnRFIDRequestDelegate.Equals(value))) {
                                    // Removal happens while the lock is held, so no add can append
                                    // to the list between RemoveAt and Unadvise.
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnResultReadyXMLDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnResultReadyXMLEventHandler OnResultReadyXML {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // Advising the same helper type for every event means each sink object is
                    // offered to the source for the whole outgoing interface. Its delegate fields
                    // decide which handler, if any, runs.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnResultReadyXMLDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnResultReadyXMLDelegate != null) && (tmpSinkHelper.m_OnResultReadyXMLDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // Example: one ResultReadyXML helper is the only entry, so
                                    // cUsed = 1. After this remove, the connection point is
                                    // released and both fields are null.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnProcessingStartedDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnProcessingStartedEventHandler OnProcessingStarted {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // Cookie and helper are paired one-to-one. Losing the helper from the list
                    // would leave its registration with no way to be unadvised by these accessors.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnProcessingStartedDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                // Each call compares against this event's field only, so a handler
                                // subscribed to both this event and another must be removed from
                                // each event separately.
                                if ((tmpSinkHelper.m_OnProcessingStartedDelegate != null) && (tmpSinkHelper.m_OnProcessingStartedDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnImageReadyDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnImageReadyEventHandler OnImageReady {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    // The delegate is assigned after Advise. A callback that arrives in between
                    // finds this field not yet set.
                    tmpRCWHelper.m_OnImageReadyDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                // The lookup stops at the first equal delegate, so a handler added
                                // twice is removed in the order the two copies were added.
                                if ((tmpSinkHelper.m_OnImageReadyDelegate != null) && (tmpSinkHelper.m_OnImageReadyDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnVideoDetectionFrameDelegate.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnVideoDetectionFrameEventHandler OnVideoDetectionFrame {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    // Each add, including repeated adds of one handler, costs one more
                    // registration on the source for as long as that helper stays in the list.
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnVideoDetectionFrameDelegate = value;
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnVideoDetectionFrameDelegate != null) && (tmpSinkHelper.m_OnVideoDetectionFrameDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // The connection point is dropped only when this removal
                                    // empties the whole shared list, never merely when this event
                                    // has no handlers left.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme, keyed on m_OnExtPortraitRequestDelegate, the last of the twelve events
        /// sharing the list.
        /// </summary>
        public event READERDEMO.ILorbevelReaderEvents_OnExtPortraitRequestEventHandler OnExtPortraitRequest {
            add {
                lock (this) {
                    if (m_ConnectionPoint == null)
                        Init();
                    READERDEMO.ILorbevelReaderEvents_SinkHelper tmpRCWHelper = new READERDEMO.ILorbevelReaderEvents_SinkHelper();
                    int tmpCookie = 0;
                    m_ConnectionPoint.Advise(tmpRCWHelper, out tmpCookie);
                    tmpRCWHelper.m_dwCookie = tmpCookie;
                    tmpRCWHelper.m_OnExtPortraitRequestDelegate = value;
                    // After this add the list holds at least one entry, so the connection point
                    // stays held until a matching remove empties the list or Dispose runs.
                    m_aEventSinkHelpers.Add(tmpRCWHelper);
                }
            }
            remove {
                lock (this) {
                    if (m_aEventSinkHelpers != null) {
                        int cUsed = m_aEventSinkHelpers.Count;
                        if (0 < cUsed) {
                            int index = 0;
                            do {
                                READERDEMO.ILorbevelReaderEvents_SinkHelper tmpSinkHelper = (READERDEMO.ILorbevelReaderEvents_SinkHelper)m_aEventSinkHelpers[index];
                                if ((tmpSinkHelper.m_OnExtPortraitRequestDelegate != null) && (tmpSinkHelper.m_OnExtPortraitRequestDelegate.Equals(value))) {
                                    m_aEventSinkHelpers.RemoveAt(index);
                                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                    // cUsed reflects the list size seen when this remove began.
                                    // Because of the lock, no other accessor can have changed it
                                    // since.
                                    if (1 >= cUsed) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                        m_ConnectionPoint = null;
                                        m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < cUsed);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only stores the container. No connection point is looked up until the first handler is
        /// added.
        /// </summary>
        public ILorbevelReaderEvents_EventProvider(object container) {
            // The cast asks the source object for the connection-point container interface. An
            // object that lacks it makes the constructor throw InvalidCastException.
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        public void Dispose() {
            // UnadviseAll is called first, so every registration made by the add accessors is
            // dealt with before finalization is suppressed.
            UnadviseAll();
            // This tells the runtime not to run a finalizer for this instance, because its cleanup
            // has already happened here.
            System.GC.SuppressFinalize(this);
        }
    }
}
