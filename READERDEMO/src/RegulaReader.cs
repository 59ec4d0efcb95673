using System.Runtime.InteropServices;

namespace READERDEMO
{
    /// <summary>
    /// The reader object of the document reader's COM server (program id
    /// "READERDEMO.RegulaReader"), as this program uses it: the ILorbevelReader members it calls,
    /// the device-ready property and the reader's events. It is bound through IDispatch, so each
    /// call goes by its DispId (those of ILorbevelReader) or, for IsDeviceReady, by name, and does
    /// not depend on the order of the vtable. The object is made by its program id
    /// (DalviVia.RegulaModule's RegulaCardReader.Initialize); where there is no COM, a class of the program with that
    /// ProgId answers to it.
    /// </summary>
    [ComImport]
    [Guid("B11067CA-33CB-4097-B677-30A4DE79DFF2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface RegulaReader : ILorbevelReaderEvents_Event
    {
        /// <summary>
        /// Connects the device; a reader with no device stays usable for images appended to it.
        /// </summary>
        [DispId(202)]
        void Connect();

        [DispId(203)]
        void Disconnect();

        /// <summary>
        /// True while a document-reader device is connected and ready to scan.
        /// </summary>
        bool IsDeviceReady { get; }

        /// <summary>
        /// How many results of the eRPRM_ResultType AType the last processing gave; 0 for none.
        /// </summary>
        [DispId(251)]
        int IsReaderResultTypeAvailable([In] int AType);

        /// <summary>
        /// The result AIdx of the type AType as XML text.
        /// </summary>
        [DispId(257)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object CheckReaderResultXML([In] int AType, [In] int AIdx, [In] int AOutput = (int)0);

        /// <summary>
        /// The lines of the machine-readable zone, or DBNull when none was read.
        /// </summary>
        [DispId(362)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetMRZLines();

        [DispId(367)]
        int GetBarcodeModuleCount();

        /// <summary>
        /// The decoded bytes of the barcode AIdx.
        /// </summary>
        [DispId(368)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetBarcodeModuleDataByIdx([In] int AIdx);

        /// <summary>
        /// The page image (file bytes) taken under the eRPRM_Lights light ALight.
        /// </summary>
        [DispId(350)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetReaderFileImageByLightIndex([In] int ALight);

        /// <summary>
        /// The image of the graphic field AType (portrait, signature), as file bytes.
        /// </summary>
        [DispId(344)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetReaderGraphicsBitmapByFieldType([In] int AType);

        /// <summary>
        /// Adds an image (bytes in the format AFormat, e.g. ".jpg") taken under the light
        /// ALightType for the page APageIndex to the images the next DoProcessImages processes.
        /// Returns an eRPRM_ErrorCodes value.
        /// </summary>
        [DispId(392)]
        int AppendImage([In, MarshalAs(UnmanagedType.Struct)] object AImage, [In, MarshalAs(UnmanagedType.Struct)] object AFormat, [In] int ALightType, [In] int APageIndex);

        /// <summary>
        /// Processes the appended images (or those of the folder AFolder) as a scanned document,
        /// raising OnProcessingStarted and OnProcessingFinished. Returns an eRPRM_ErrorCodes value.
        /// </summary>
        [DispId(300)]
        int DoProcessImages([In, MarshalAs(UnmanagedType.Struct)] object AFolder);

        /// <summary>
        /// Drops the results and the appended images of the last processing.
        /// </summary>
        [DispId(245)]
        void ClearResults();
    }
}
