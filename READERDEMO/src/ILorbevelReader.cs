/*
 * Declares the managed view of a COM interface exposed by a reader component, so that C# code can
 * call its methods on a COM object obtained elsewhere. Every member is only a signature, and the
 * runtime routes each call into the COM object. Arguments of type int, uint, sbyte and bool are
 * passed by value, and every object argument or object result crosses the boundary as a VARIANT.
 * No member opts out of HRESULT translation, so a failing HRESULT from the component surfaces as a
 * managed exception, and each declared return value is the method's retval output rather than a
 * status code. Declaration order, not DispId, fixes each method's vtable slot, so the members must
 * stay in the order shown.
 */
namespace READERDEMO
{

    /// <summary>
    /// ComImport together with the Guid makes this the managed mirror of an existing COM interface
    /// identified by that IID, and casting a COM object to this type queries for exactly that GUID,
    /// so the value must not change. There is no InterfaceType attribute, so the runtime treats the
    /// interface as dual. Early-bound calls use vtable slots counted in declaration order after the
    /// IDispatch methods, while late-bound callers find members by their DispId values.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("B11067CA-33CB-4097-B677-30A4DE79DFF2")]
    [System.Runtime.InteropServices.TypeLibType((short)0x1050)]
    public interface ILorbevelReader
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so a failure can reach the caller only as an
        /// exception raised from the component's HRESULT, and code that wants to recover must catch
        /// it around this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(202)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Connect();
        
        /// <summary>
        /// Occupies the vtable slot directly after Connect, and inserting any declaration between
        /// them would shift this slot and every later one, so early-bound calls would land on the
        /// wrong component method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Disconnect();
        
        [System.Runtime.InteropServices.DispId(204)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Calibrate();
        
        /// <summary>
        /// The int comes back as the component's retval, not as an HRESULT. A failure would already
        /// have thrown, so any value returned here is a normal result whose meaning the component
        /// defines.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetImages();
        
        /// <summary>
        /// The In attribute marks AType as input only, so the int is sent by value and nothing is
        /// copied back. The int answer is the retval.
        /// </summary>
        [System.Runtime.InteropServices.DispId(251)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int IsReaderResultTypeAvailable([System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// AParam is marshaled as a VARIANT, so any value the interop layer can wrap may be passed,
        /// for example a string travels as a BSTR, and passing null sends an empty VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(252)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckReaderResult([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AIdx, [System.Runtime.InteropServices.In()] int AOutput, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParam);
        
        /// <summary>
        /// Uses the same argument pattern as CheckReaderResult, with AContainer taking the place of
        /// the AType and AIdx pair, and AParam again crossing as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(253)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckReaderResultFromList([System.Runtime.InteropServices.In()] int AContainer, [System.Runtime.InteropServices.In()] int AOutput, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParam);
        
        /// <summary>
        /// Mirrors CheckReaderResult but has no index argument, so only AType, AOutput and the
        /// VARIANT AParam are sent.
        /// </summary>
        [System.Runtime.InteropServices.DispId(255)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckRFIDResult([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AOutput, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParam);
        
        [System.Runtime.InteropServices.DispId(256)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckRFIDResultFromList([System.Runtime.InteropServices.In()] int AContainer, [System.Runtime.InteropServices.In()] int AOutput, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParam);
        
        /// <summary>
        /// The C# default on AOutput is written into metadata as an optional parameter, so
        /// CheckReaderResultXML(type, idx) sends AOutput = 0. The result is a VARIANT unwrapped to
        /// the managed type that matches its variant type, for example a BSTR becomes a string, so
        /// callers should check the runtime type before casting.
        /// </summary>
        [System.Runtime.InteropServices.DispId(257)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object CheckReaderResultXML([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AIdx, [System.Runtime.InteropServices.In()] int AOutput = (int)0);
        
        /// <summary>
        /// Takes the same optional AOutput as CheckReaderResultXML, with only AType before it, so
        /// CheckRFIDResultXML(type) sends 0 as the second argument.
        /// </summary>
        [System.Runtime.InteropServices.DispId(259)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object CheckRFIDResultXML([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AOutput = (int)0);
        
        /// <summary>
        /// ALights is a signed int here, while AddActiveLight takes a uint. A flag pattern with the
        /// top bit set must therefore be passed to this method as a negative int, for example
        /// 0x80000000 becomes int.MinValue, and it reaches the component with the same 32 bits.
        /// </summary>
        [System.Runtime.InteropServices.DispId(260)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetActiveLights([System.Runtime.InteropServices.In()] int ALights);
        
        /// <summary>
        /// Takes no arguments and returns nothing. Because the call is synchronous, the calling
        /// thread waits until the component returns from it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(261)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Show();
        
        /// <summary>
        /// Has the same shape as Show and sits in the next slot, so the two must keep their
        /// relative order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(262)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Hide();
        
        /// <summary>
        /// Declared as an ordinary method under the get_ accessor name, so C# calls it with
        /// parentheses and an Index rather than with property syntax. The VARIANT result is
        /// unwrapped to whatever managed object its type maps to.
        /// </summary>
        [System.Runtime.InteropServices.DispId(265)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_AvailableGraphicFormats([System.Runtime.InteropServices.In()] int Index);
        
        [System.Runtime.InteropServices.DispId(268)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowVS();
        
        /// <summary>
        /// AIdx goes in by value and the int result is the retval. An index the component rejects
        /// through a failing HRESULT arrives as an exception, not as a special return value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(298)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckReaderImageLight([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// AFolder is typed object and marshaled as a VARIANT, so passing a string sends a BSTR. A
        /// non-string argument still compiles, and only the component can reject it at run time.
        /// </summary>
        [System.Runtime.InteropServices.DispId(300)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int DoProcessImages([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFolder);
        
        /// <summary>
        /// Has no arguments and no result. The caller's thread is blocked for as long as the
        /// component takes to return from this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(301)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void WaitAndReadRFID();
        
        /// <summary>
        /// AIndex carries a C# default of 0 in metadata, so LED(color, rate) sends AIndex = 0.
        /// AColor and ABlinkRate must always be supplied.
        /// </summary>
        [System.Runtime.InteropServices.DispId(321)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void LED([System.Runtime.InteropServices.In()] int AColor, [System.Runtime.InteropServices.In()] int ABlinkRate, [System.Runtime.InteropServices.In()] int AIndex = (int)0);
        
        [System.Runtime.InteropServices.DispId(325)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void HideResultPopup();
        
        /// <summary>
        /// Follows the same get_ accessor pattern as get_AvailableGraphicFormats: it is called as a
        /// method with an int Index, and the VARIANT it returns is unwrapped to a managed object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(330)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_AvailableDevices([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Its DispId of 245 lies numerically between 204 and 251, yet it is declared after DispId
        /// 330. The vtable slot comes from this position while late-bound callers use 245, so
        /// neither order may be rearranged to match the other.
        /// </summary>
        [System.Runtime.InteropServices.DispId(245)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearResults();
        
        /// <summary>
        /// The returned VARIANT is unwrapped by the interop layer according to its variant type.
        /// For example, a SAFEARRAY of VT_UI1 arrives as a byte[], so callers must test the
        /// object's type before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(342)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderFileImage([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// Takes the same AIdx argument as GetReaderFileImage. The two methods differ in DispId and
        /// in the VARIANT each returns, not in how they are called.
        /// </summary>
        [System.Runtime.InteropServices.DispId(343)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderBitmapImage([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// AType selects by field type instead of by index. The result is again a VARIANT that
        /// callers unwrap themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispId(344)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderGraphicsBitmapByFieldType([System.Runtime.InteropServices.In()] int AType);
        
        [System.Runtime.InteropServices.DispId(345)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetRFIDGraphicsBitmapByFieldType([System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// Both ALight and AMode are required ints with no defaults, and the int result is the
        /// retval.
        /// </summary>
        [System.Runtime.InteropServices.DispId(349)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetSnapshot([System.Runtime.InteropServices.In()] int ALight, [System.Runtime.InteropServices.In()] int AMode);
        
        /// <summary>
        /// Keyed by ALight instead of AIdx. It returns a VARIANT in the same way as
        /// GetReaderFileImage.
        /// </summary>
        [System.Runtime.InteropServices.DispId(350)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderFileImageByLightIndex([System.Runtime.InteropServices.In()] int ALight);
        
        [System.Runtime.InteropServices.DispId(351)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderBitmapImageByLightIndex([System.Runtime.InteropServices.In()] int ALight);
        
        /// <summary>
        /// Has no arguments and returns an int retval. A failure shows up as an exception, not as a
        /// negative return value.
        /// </summary>
        [System.Runtime.InteropServices.DispId(355)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int RefreshPACertStore();
        
        [System.Runtime.InteropServices.DispId(360)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderEOSBitmapImage([System.Runtime.InteropServices.In()] int AIdx);
        
        [System.Runtime.InteropServices.DispId(361)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderEOSBitmapImageByLightIndex([System.Runtime.InteropServices.In()] int ALight);
        
        /// <summary>
        /// Has no arguments. The whole result is one VARIANT, so the shape of the data, such as a
        /// single string or an array, is known only by inspecting the returned object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(362)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetMRZLines();
        
        [System.Runtime.InteropServices.DispId(363)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetTextFieldByType([System.Runtime.InteropServices.In()] int AType);
        
        [System.Runtime.InteropServices.DispId(364)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetRFIDDGRawData([System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// The defaults here use DefaultParameterValue with no Optional attribute. C# treats a
        /// parameter as optional only when it is also marked optional, so callers pass all four
        /// arguments, for example (type, 0, false, 0). AOriginalSource, a bool on a COM interface,
        /// is marshaled as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispId(365)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetTextFieldByTypeAndSource([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(0)] int ASourceType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(false)] bool AOriginalSource, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(0)] int ALCID);
        
        /// <summary>
        /// Both AType and ASourceType are required, unlike the text-field counterpart above, which
        /// carries metadata defaults.
        /// </summary>
        [System.Runtime.InteropServices.DispId(366)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetGraphicFieldByTypeAndSource([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int ASourceType);
        
        /// <summary>
        /// Returns a count as the int retval and takes no input.
        /// </summary>
        [System.Runtime.InteropServices.DispId(367)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetBarcodeModuleCount();
        
        /// <summary>
        /// Takes an index AIdx and returns that entry as a VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(368)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetBarcodeModuleDataByIdx([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// AFilename is marshaled as a VARIANT, so a string argument crosses as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispId(372)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int DoProcessImage([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFilename);
        
        [System.Runtime.InteropServices.DispId(384)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RFIDCancelReading();
        
        /// <summary>
        /// ALCID has a DefaultParameterValue of 0 but no Optional attribute, so C# callers still
        /// write both arguments, for example (type, 0).
        /// </summary>
        [System.Runtime.InteropServices.DispId(389)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetTextFieldByTypeAndLCID([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(0)] int ALCID);
        
        /// <summary>
        /// AImage and AFormat are both VARIANTs. A byte[] passed as AImage travels as a SAFEARRAY
        /// of bytes, and a string AFormat travels as a BSTR. The two trailing ints are required.
        /// </summary>
        [System.Runtime.InteropServices.DispId(392)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendImage([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AImage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFormat, [System.Runtime.InteropServices.In()] int ALightType, [System.Runtime.InteropServices.In()] int APageIndex);
        
        /// <summary>
        /// Adds APageIndex to the light-index lookup. Both ints are required, and the result is a
        /// VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(393)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderFileImageByLightIndexAndPageIndex([System.Runtime.InteropServices.In()] int ALight, [System.Runtime.InteropServices.In()] int APageIndex);
        
        [System.Runtime.InteropServices.DispId(394)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderBitmapImageByLightIndexAndPageIndex([System.Runtime.InteropServices.In()] int ALight, [System.Runtime.InteropServices.In()] int APageIndex);
        
        [System.Runtime.InteropServices.DispId(395)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderEOSBitmapImageByLightIndexAndPageIndex([System.Runtime.InteropServices.In()] int ALight, [System.Runtime.InteropServices.In()] int APageIndex);
        
        /// <summary>
        /// AIdx goes in by value, and the page index it relates to comes back as the int retval.
        /// </summary>
        [System.Runtime.InteropServices.DispId(417)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CheckReaderImagePageIndex([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// Takes an index and returns an int retval. There is no default, so AIdx is always
        /// supplied.
        /// </summary>
        [System.Runtime.InteropServices.DispId(424)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int BatteryStatusByIdx([System.Runtime.InteropServices.In()] int AIdx);
        
        /// <summary>
        /// Has no arguments and no result. Any failure is observable only as an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(426)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SaveConfig();
        
        [System.Runtime.InteropServices.DispId(430)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CancelOpticalOperation();
        
        /// <summary>
        /// The file-based counterpart of AppendImage. A filename VARIANT replaces the image data
        /// and format, and ALightType and APageIndex keep the same relative order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(432)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendImageFromFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFilename, [System.Runtime.InteropServices.In()] int ALightType, [System.Runtime.InteropServices.In()] int APageIndex);
        
        [System.Runtime.InteropServices.DispId(439)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ReportCurrentSampleIssue();
        
        [System.Runtime.InteropServices.DispId(445)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CheckUpdates();
        
        /// <summary>
        /// ATimes is a plain int passed by value, and nothing comes back.
        /// </summary>
        [System.Runtime.InteropServices.DispId(446)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PlaySound([System.Runtime.InteropServices.In()] int ATimes);
        
        [System.Runtime.InteropServices.DispId(448)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderGraphicsFileImageByFieldType([System.Runtime.InteropServices.In()] int AType);
        
        [System.Runtime.InteropServices.DispId(449)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetRFIDGraphicsFileImageByFieldType([System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// Has the same signature as CheckReaderResultXML, including the optional AOutput of 0, but
        /// sits at its own vtable slot and DispId.
        /// </summary>
        [System.Runtime.InteropServices.DispId(466)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object CheckReaderResultJSON([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AIdx, [System.Runtime.InteropServices.In()] int AOutput = (int)0);
        
        /// <summary>
        /// Has no arguments and no result, so it blocks the caller until the component returns.
        /// </summary>
        [System.Runtime.InteropServices.DispId(472)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void EjectDocument();
        
        /// <summary>
        /// ALight is a uint and is marshaled as an unsigned 32-bit value, so 0x80000000 can be
        /// written directly without the negative-int form that SetActiveLights needs.
        /// </summary>
        [System.Runtime.InteropServices.DispId(474)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddActiveLight([System.Runtime.InteropServices.In()] uint ALight);
        
        /// <summary>
        /// AIdx is an sbyte, a signed 8-bit value, so callers holding an int must cast it
        /// explicitly, and only values from -128 to 127 can be sent.
        /// </summary>
        [System.Runtime.InteropServices.DispId(485)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int GetLED([System.Runtime.InteropServices.In()] sbyte AIdx);
        
        /// <summary>
        /// Has the same shape as CheckRFIDResultXML, with an optional AOutput that defaults to 0.
        /// </summary>
        [System.Runtime.InteropServices.DispId(490)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object CheckRFIDResultJSON([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int AOutput = (int)0);
        
        [System.Runtime.InteropServices.DispId(493)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DoLiveFaceCapture();
        
        /// <summary>
        /// AData and AName are VARIANTs. AutoRefresh has a DefaultParameterValue of true but no
        /// Optional attribute, so C# callers pass it explicitly, and it crosses as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispId(511)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDAddResource([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AData, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(true)] bool AutoRefresh);
        
        /// <summary>
        /// This method and the three after it take nothing and return nothing, and they must keep
        /// these four consecutive slots in this order.
        /// </summary>
        [System.Runtime.InteropServices.DispId(512)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDRefreshPAStore();
        
        [System.Runtime.InteropServices.DispId(513)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDRefreshTAStore();
        
        [System.Runtime.InteropServices.DispId(514)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDClearPAStore();
        
        [System.Runtime.InteropServices.DispId(515)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDClearTAStore();
        
        /// <summary>
        /// Like AppendImage, AImage and AFormat are VARIANTs, but a single int AType follows them
        /// instead of a light type and page index.
        /// </summary>
        [System.Runtime.InteropServices.DispId(517)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendPortrait([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AImage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFormat, [System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// AFilename crosses as a VARIANT, and AType is required.
        /// </summary>
        [System.Runtime.InteropServices.DispId(518)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendPortraitFromFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFilename, [System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// AData is a VARIANT, so a byte[] is sent as a SAFEARRAY of bytes.
        /// </summary>
        [System.Runtime.InteropServices.DispId(519)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendRFIDData([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AData, [System.Runtime.InteropServices.In()] int AType);
        
        [System.Runtime.InteropServices.DispId(520)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AppendRFIDDataFromFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFilename, [System.Runtime.InteropServices.In()] int AType);
        
        /// <summary>
        /// Takes no input, and the whole result is returned in one VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispId(521)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object ComparePortraits();
        
        /// <summary>
        /// Both the argument and the result are VARIANTs, so the compiler checks neither side's
        /// shape.
        /// </summary>
        [System.Runtime.InteropServices.DispId(522)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object CustomProcess([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParams);
        
        [System.Runtime.InteropServices.DispId(524)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowPrintDialog();
        
        /// <summary>
        /// The file-based form of PKDAddResource. AutoRefresh again has a metadata default of true
        /// but must be written out by C# callers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(525)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PKDAddResourceFromFile([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AFilename, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.DefaultParameterValue(true)] bool AutoRefresh);
        
        /// <summary>
        /// Follows the get_ accessor pattern, so it is called as a method with an int Index.
        /// </summary>
        [System.Runtime.InteropServices.DispId(527)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_AvailableRFIDDevices([System.Runtime.InteropServices.In()] int Index);
        
        [System.Runtime.InteropServices.DispId(530)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_LiveCameraDevices([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// AParams is a VARIANT, and the int result is the retval.
        /// </summary>
        [System.Runtime.InteropServices.DispId(533)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int SetRFIDTCCParams([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object AParams);
        
        /// <summary>
        /// The bool retval is marshaled as a VARIANT_BOOL, so any nonzero value from the component
        /// reads as true in managed code.
        /// </summary>
        [System.Runtime.InteropServices.DispId(539)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool FPScan([System.Runtime.InteropServices.In()] int AFingerIndex);
        
        [System.Runtime.InteropServices.DispId(540)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int FPCompare();
        
        [System.Runtime.InteropServices.DispId(541)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void FPScanUI();
        
        /// <summary>
        /// Both AType and ASource are required ints. The result is a VARIANT, as for
        /// GetReaderGraphicsBitmapByFieldType.
        /// </summary>
        [System.Runtime.InteropServices.DispId(542)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderGraphicsBitmapByFieldTypeAndSource([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int ASource);
        
        [System.Runtime.InteropServices.DispId(543)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object GetReaderGraphicsFileImageByFieldTypeAndSource([System.Runtime.InteropServices.In()] int AType, [System.Runtime.InteropServices.In()] int ASource);
        
        /// <summary>
        /// Occupies the last vtable slot. Adding a new member after it leaves existing slots
        /// unchanged, while inserting one anywhere earlier shifts this slot and all those after the
        /// insertion point.
        /// </summary>
        [System.Runtime.InteropServices.DispId(548)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetDefaultOptions();
    }
}
