/*
 * Declares BarCodeReader, which implements IBarCodeReader and BarCodeReaderClass with members that
 * are all declared virtual extern, so the class itself holds no fields or logic. Each signature
 * and its marshalling attributes must match the interface member of the same name, or the class
 * stops compiling as an implementation. ClassInterface None keeps any generated class interface
 * out, so COM clients see only IBarCodeReader. ComSourceInterfaces names _IBarCodeReaderEvents as
 * the interface that events are raised through. Calls report eBarCodeResultCodes, where bcrc_NoErr
 * is 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace READERDEMO
{
    // BarCodeReader
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2C1AFE58-D0BB-4319-A213-E8EA09C88B5D")]
    [ComSourceInterfaces("READERDEMO._IBarCodeReaderEvents\0READERDEMO._IBarCodeReaderEvents\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComConversionLoss]
    public class BarCodeReader : IBarCodeReader, BarCodeReaderClass // Class
    {
        virtual public extern eBarCodeResultCodes ClearImageList();

        virtual public extern eBarCodeResultCodes AddImageFromFile([In, MarshalAs(UnmanagedType.BStr)] string Path);


        virtual public extern eBarCodeResultCodes AddImageFromFileW([In, MarshalAs(UnmanagedType.BStr)] string Path);


        virtual public extern eBarCodeResultCodes AddImageFromFileEx(
            [In, MarshalAs(UnmanagedType.BStr)] string Path, [In] eGraphicFieldType FieldType);


        /// <summary>
        /// The bitmap variants take Data as a VARIANT, which is what UnmanagedType.Struct on an
        /// object means, and take its length in the separate DataLen argument.
        /// </summary>
        virtual public extern eBarCodeResultCodes AddImageFromBitmap(
            [In, MarshalAs(UnmanagedType.Struct)] object Data, [In] int DataLen);


        virtual public extern eBarCodeResultCodes AddImageFromBitmapW(
            [In, MarshalAs(UnmanagedType.Struct)] object Data, [In] int DataLen);


        virtual public extern eBarCodeResultCodes AddImageFromBitmapEx(
            [In, MarshalAs(UnmanagedType.Struct)] object Data, [In] int DataLen, [In] eGraphicFieldType FieldType);


        virtual public extern eBarCodeResultCodes GetResult();

        virtual public extern int GetBarCodesCount();

        virtual public extern string GetBarCodeAnsiText([In] int Index);


        virtual public extern string GetBarCodeUnicodeText([In] int Index);


        virtual public extern string GetBarCodeRawData([In] int Index);


        virtual public extern eBarcodeType GetBarCodeType([In] int Index);


        virtual public extern object GetGraphicalField([In] eGraphicFieldType Type,
            [In] eGraphicFieldImageColor Color, [In] eGraphicFieldSource Source,
            [Out, MarshalAs(UnmanagedType.Struct)] out object Data, [Out] out int DataLen);
    }
}
