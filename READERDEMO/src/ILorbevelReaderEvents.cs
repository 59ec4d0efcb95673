using System;
using System.Runtime.InteropServices;

namespace READERDEMO
{
    /// <summary>
    /// The reader's outgoing (source) interface: the server calls these on every sink advised
    /// through its connection point. Its IID is the one ILorbevelReaderEvents_EventProvider asks
    /// the connection-point container for. The DispIds are not in this program; they follow the
    /// order in which the event provider lists the events. Only OnNotificationOptical,
    /// OnProcessingStarted and OnProcessingFinished are handled (DalviVia.RegulaModule's RegulaCardReader); the
    /// arguments of the others are read off their names and the reader's methods.
    /// </summary>
    [ComImport]
    [Guid("A29CB624-DE17-4848-8757-0E60105D48F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType((short)0x1000)]
    public interface ILorbevelReaderEvents
    {
        /// <summary>
        /// An optical-processing notification: ACode is an eRPRM_NotificationCodes value, AValue
        /// its argument (e.g. 2 with 1: the document has been captured).
        /// </summary>
        [DispId(201)]
        void OnNotificationOptical([In] int ACode, [In] int AValue);

        /// <summary>
        /// A chip-reading notification: ACode is an eRFID_NotificationCodes value, AValue its
        /// argument.
        /// </summary>
        [DispId(202)]
        void OnNotificationRFID([In] int ACode, [In] int AValue);

        /// <summary>
        /// A result of the eRPRM_ResultType AType is ready to be read.
        /// </summary>
        [DispId(203)]
        void OnResultReady([In] int AType);

        [DispId(204)]
        void OnPassiveAuthentication();

        [DispId(205)]
        void OnTerminalAuthentication();

        /// <summary>
        /// The reader has finished processing a document; its results can be read now.
        /// </summary>
        [DispId(206)]
        void OnProcessingFinished();

        [DispId(207)]
        void OnRFIDRequest();

        /// <summary>
        /// A result of the eRPRM_ResultType AType is ready, handed over as its XML text.
        /// </summary>
        [DispId(208)]
        void OnResultReadyXML([In] int AType, [In, MarshalAs(UnmanagedType.BStr)] string ResultXML);

        /// <summary>
        /// The reader has started processing a document (scanned, or appended images).
        /// </summary>
        [DispId(209)]
        void OnProcessingStarted();

        /// <summary>
        /// The page image under the light ALight (eRPRM_Lights) of the page APageIndex is ready.
        /// </summary>
        [DispId(210)]
        void OnImageReady([In] int ALight, [In] int APageIndex);

        [DispId(211)]
        void OnVideoDetectionFrame();

        [DispId(212)]
        void OnExtPortraitRequest();
    }

    public delegate void ILorbevelReaderEvents_OnNotificationOpticalEventHandler(int ACode, int AValue);
    public delegate void ILorbevelReaderEvents_OnNotificationRFIDEventHandler(int ACode, int AValue);
    public delegate void ILorbevelReaderEvents_OnResultReadyEventHandler(int AType);
    public delegate void ILorbevelReaderEvents_OnPassiveAuthenticationEventHandler();
    public delegate void ILorbevelReaderEvents_OnTerminalAuthenticationEventHandler();
    public delegate void ILorbevelReaderEvents_OnProcessingFinishedEventHandler();
    public delegate void ILorbevelReaderEvents_OnRFIDRequestEventHandler();
    public delegate void ILorbevelReaderEvents_OnResultReadyXMLEventHandler(int AType, string ResultXML);
    public delegate void ILorbevelReaderEvents_OnProcessingStartedEventHandler();
    public delegate void ILorbevelReaderEvents_OnImageReadyEventHandler(int ALight, int APageIndex);
    public delegate void ILorbevelReaderEvents_OnVideoDetectionFrameEventHandler();
    public delegate void ILorbevelReaderEvents_OnExtPortraitRequestEventHandler();

    /// <summary>
    /// The reader's events as .NET events. On a COM object the runtime serves them through
    /// ILorbevelReaderEvents_EventProvider (one advised sink per handler); a managed reader object
    /// raises them itself.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(ILorbevelReaderEvents), typeof(ILorbevelReaderEvents_EventProvider))]
    public interface ILorbevelReaderEvents_Event
    {
        event ILorbevelReaderEvents_OnNotificationOpticalEventHandler OnNotificationOptical;
        event ILorbevelReaderEvents_OnNotificationRFIDEventHandler OnNotificationRFID;
        event ILorbevelReaderEvents_OnResultReadyEventHandler OnResultReady;
        event ILorbevelReaderEvents_OnPassiveAuthenticationEventHandler OnPassiveAuthentication;
        event ILorbevelReaderEvents_OnTerminalAuthenticationEventHandler OnTerminalAuthentication;
        event ILorbevelReaderEvents_OnProcessingFinishedEventHandler OnProcessingFinished;
        event ILorbevelReaderEvents_OnRFIDRequestEventHandler OnRFIDRequest;
        event ILorbevelReaderEvents_OnResultReadyXMLEventHandler OnResultReadyXML;
        event ILorbevelReaderEvents_OnProcessingStartedEventHandler OnProcessingStarted;
        event ILorbevelReaderEvents_OnImageReadyEventHandler OnImageReady;
        event ILorbevelReaderEvents_OnVideoDetectionFrameEventHandler OnVideoDetectionFrame;
        event ILorbevelReaderEvents_OnExtPortraitRequestEventHandler OnExtPortraitRequest;
    }

    /// <summary>
    /// The sink advised for one handler: the server calls the source interface on it, and it
    /// forwards each call to the delegate the event provider set for that event (the other
    /// delegates stay null, so those calls are dropped).
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class ILorbevelReaderEvents_SinkHelper : ILorbevelReaderEvents
    {
        public int m_dwCookie;
        public ILorbevelReaderEvents_OnNotificationOpticalEventHandler m_OnNotificationOpticalDelegate;
        public ILorbevelReaderEvents_OnNotificationRFIDEventHandler m_OnNotificationRFIDDelegate;
        public ILorbevelReaderEvents_OnResultReadyEventHandler m_OnResultReadyDelegate;
        public ILorbevelReaderEvents_OnPassiveAuthenticationEventHandler m_OnPassiveAuthenticationDelegate;
        public ILorbevelReaderEvents_OnTerminalAuthenticationEventHandler m_OnTerminalAuthenticationDelegate;
        public ILorbevelReaderEvents_OnProcessingFinishedEventHandler m_OnProcessingFinishedDelegate;
        public ILorbevelReaderEvents_OnRFIDRequestEventHandler m_OnRFIDRequestDelegate;
        public ILorbevelReaderEvents_OnResultReadyXMLEventHandler m_OnResultReadyXMLDelegate;
        public ILorbevelReaderEvents_OnProcessingStartedEventHandler m_OnProcessingStartedDelegate;
        public ILorbevelReaderEvents_OnImageReadyEventHandler m_OnImageReadyDelegate;
        public ILorbevelReaderEvents_OnVideoDetectionFrameEventHandler m_OnVideoDetectionFrameDelegate;
        public ILorbevelReaderEvents_OnExtPortraitRequestEventHandler m_OnExtPortraitRequestDelegate;

        internal ILorbevelReaderEvents_SinkHelper()
        {
        }

        public void OnNotificationOptical(int ACode, int AValue)
        {
            m_OnNotificationOpticalDelegate?.Invoke(ACode, AValue);
        }

        public void OnNotificationRFID(int ACode, int AValue)
        {
            m_OnNotificationRFIDDelegate?.Invoke(ACode, AValue);
        }

        public void OnResultReady(int AType)
        {
            m_OnResultReadyDelegate?.Invoke(AType);
        }

        public void OnPassiveAuthentication()
        {
            m_OnPassiveAuthenticationDelegate?.Invoke();
        }

        public void OnTerminalAuthentication()
        {
            m_OnTerminalAuthenticationDelegate?.Invoke();
        }

        public void OnProcessingFinished()
        {
            m_OnProcessingFinishedDelegate?.Invoke();
        }

        public void OnRFIDRequest()
        {
            m_OnRFIDRequestDelegate?.Invoke();
        }

        public void OnResultReadyXML(int AType, string ResultXML)
        {
            m_OnResultReadyXMLDelegate?.Invoke(AType, ResultXML);
        }

        public void OnProcessingStarted()
        {
            m_OnProcessingStartedDelegate?.Invoke();
        }

        public void OnImageReady(int ALight, int APageIndex)
        {
            m_OnImageReadyDelegate?.Invoke(ALight, APageIndex);
        }

        public void OnVideoDetectionFrame()
        {
            m_OnVideoDetectionFrameDelegate?.Invoke();
        }

        public void OnExtPortraitRequest()
        {
            m_OnExtPortraitRequestDelegate?.Invoke();
        }
    }
}
