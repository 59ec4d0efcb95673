// Stand-in replacement for the FreeImage .NET wrapper (namespace FreeImageAPI), written from this
// program's caller (ImageProcessing ImageUtils.ConvertJpg2ToJpg); only the members it uses.
// The work is handed on to the native FreeImage library of Debian's libfreeimage3
// (libfreeimage.so.3) through its C API.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    /// <summary>A bitmap held by the native FreeImage library.</summary>
    public struct FIBITMAP
    {
        internal FIBITMAP(IntPtr handle)
        {
            Handle = handle;
        }

        internal IntPtr Handle { get; }
    }

    /// <summary>Image file formats; the values are those of FreeImage's C API.</summary>
    public enum FREE_IMAGE_FORMAT
    {
        FIF_JPEG = 2,
    }

    public static class FreeImage
    {
        /// <summary>
        /// Decodes an image of any format the native library reads (JPEG 2000 codestream or JP2,
        /// PNG, JPEG, BMP, TIFF ...), from the stream's position to its end. The format is found
        /// from the data. Throws BadImageFormatException when the data is no image the library can
        /// read. The bitmap lives in native memory until UnloadEx frees it.
        /// </summary>
        public static FIBITMAP LoadFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            byte[] bytes;
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                bytes = copy.ToArray();
            }
            if (bytes.Length == 0) throw new BadImageFormatException("FreeImage: the stream holds no data.");

            Native.Hook();
            GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            IntPtr memory = IntPtr.Zero;
            try
            {
                memory = Native.FreeImage_OpenMemory(pin.AddrOfPinnedObject(), (uint)bytes.Length);
                if (memory == IntPtr.Zero) throw new OutOfMemoryException("FreeImage could not open the data in memory.");
                int format = Native.FreeImage_GetFileTypeFromMemory(memory, 0);
                if (format < 0 || Native.FreeImage_FIFSupportsReading(format) == 0)
                    throw new BadImageFormatException("FreeImage does not know the image format of the data.");
                Native.ClearMessage();
                IntPtr dib = Native.FreeImage_LoadFromMemory(format, memory, 0);
                if (dib == IntPtr.Zero)
                    throw new BadImageFormatException("FreeImage could not decode the " + Native.FormatName(format)
                        + " image" + Native.LastMessageSuffix());
                return new FIBITMAP(dib);
            }
            finally
            {
                if (memory != IntPtr.Zero) Native.FreeImage_CloseMemory(memory);
                pin.Free();
            }
        }

        /// <summary>
        /// Encodes the bitmap in the given format and writes it to the stream at its position. A
        /// bitmap the format cannot hold as it is (for JPEG: anything other than 8-bit grey or
        /// palette and 24-bit colour, such as 32-bit RGBA or 16 bits a channel) is written from a
        /// 24-bit (or standard 8-bit) copy, alpha dropped; the bitmap itself is unchanged.
        /// </summary>
        public static void SaveToStream(FIBITMAP dib, Stream stream, FREE_IMAGE_FORMAT format)
        {
            if (dib.Handle == IntPtr.Zero) throw new ArgumentNullException(nameof(dib));
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (!stream.CanWrite) throw new ArgumentException("The stream cannot be written.", nameof(stream));
            Native.Hook();
            int fif = (int)format;
            if (Native.FreeImage_FIFSupportsWriting(fif) == 0)
                throw new NotSupportedException("FreeImage cannot write " + Native.FormatName(fif) + " images.");

            IntPtr converted = IntPtr.Zero;
            try
            {
                // The bitmap is written as it is when the format takes it; otherwise, or when the
                // library refuses it (JPEG takes 32 bits only as CMYK), from a converted copy.
                IntPtr source = dib.Handle;
                byte[] bytes = CanExport(fif, source) ? Encode(fif, source) : null;
                if (bytes == null)
                {
                    int type = Native.FreeImage_GetImageType(source);
                    converted = type == Native.FIT_BITMAP || type == Native.FIT_RGB16 || type == Native.FIT_RGBA16
                        ? Native.FreeImage_ConvertTo24Bits(source)
                        : Native.FreeImage_ConvertToStandardType(source, 1);
                    if (converted != IntPtr.Zero && !CanExport(fif, converted))
                    {
                        IntPtr second = Native.FreeImage_ConvertTo24Bits(converted);
                        Native.FreeImage_Unload(converted);
                        converted = second;
                    }
                    if (converted == IntPtr.Zero || !CanExport(fif, converted))
                        throw new NotSupportedException("FreeImage cannot write this bitmap as " + Native.FormatName(fif) + ".");
                    bytes = Encode(fif, converted);
                    if (bytes == null)
                        throw new IOException("FreeImage could not encode the " + Native.FormatName(fif) + " image" + Native.LastMessageSuffix());
                }
                stream.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (converted != IntPtr.Zero) Native.FreeImage_Unload(converted);
            }
        }

        /// <summary>Frees the bitmap's native memory and clears the handle; a cleared handle is left alone.</summary>
        public static void UnloadEx(ref FIBITMAP dib)
        {
            if (dib.Handle == IntPtr.Zero) return;
            Native.FreeImage_Unload(dib.Handle);
            dib = default(FIBITMAP);
        }

        /// <summary>Encodes a bitmap in memory; null when the library refuses it.</summary>
        private static byte[] Encode(int fif, IntPtr bitmap)
        {
            IntPtr memory = Native.FreeImage_OpenMemory(IntPtr.Zero, 0);
            if (memory == IntPtr.Zero) throw new OutOfMemoryException("FreeImage could not open a memory stream.");
            try
            {
                Native.ClearMessage();
                if (Native.FreeImage_SaveToMemory(fif, bitmap, memory, 0) == 0) return null;
                IntPtr data;
                uint size;
                if (Native.FreeImage_AcquireMemory(memory, out data, out size) == 0)
                    throw new IOException("FreeImage could not hand over the encoded image.");
                var bytes = new byte[size];
                Marshal.Copy(data, bytes, 0, (int)size);
                return bytes;
            }
            finally
            {
                Native.FreeImage_CloseMemory(memory);
            }
        }

        private static bool CanExport(int fif, IntPtr bitmap)
        {
            return Native.FreeImage_FIFSupportsExportType(fif, Native.FreeImage_GetImageType(bitmap)) != 0
                && Native.FreeImage_FIFSupportsExportBPP(fif, (int)Native.FreeImage_GetBPP(bitmap)) != 0;
        }
    }

    /// <summary>The C API of libfreeimage.so.3 (BOOL is int, DWORD is a 32-bit unsigned).</summary>
    internal static class Native
    {
        private const string Lib = "libfreeimage.so.3";

        internal const int FIT_BITMAP = 1;
        internal const int FIT_RGB16 = 9;
        internal const int FIT_RGBA16 = 10;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void OutputMessageFunction(int fif, IntPtr message);

        [ThreadStatic] private static string lastMessage;
        private static OutputMessageFunction handler;
        private static readonly object HookLock = new object();

        /// <summary>Registers once the handler that keeps the library's last error message.</summary>
        internal static void Hook()
        {
            lock (HookLock)
            {
                if (handler != null) return;
                handler = (fif, message) => lastMessage = Marshal.PtrToStringAnsi(message);
                FreeImage_SetOutputMessage(handler);
            }
        }

        internal static void ClearMessage()
        {
            lastMessage = null;
        }

        internal static string LastMessageSuffix()
        {
            string m = lastMessage;
            return string.IsNullOrEmpty(m) ? "." : ": " + m;
        }

        internal static string FormatName(int fif)
        {
            IntPtr name = FreeImage_GetFormatFromFIF(fif);
            return name == IntPtr.Zero ? "format " + fif : Marshal.PtrToStringAnsi(name);
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeImage_SetOutputMessage(OutputMessageFunction omf);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FreeImage_OpenMemory(IntPtr data, uint sizeInBytes);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeImage_CloseMemory(IntPtr stream);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_AcquireMemory(IntPtr stream, out IntPtr data, out uint sizeInBytes);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_GetFileTypeFromMemory(IntPtr stream, int size);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FreeImage_LoadFromMemory(int fif, IntPtr stream, int flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_SaveToMemory(int fif, IntPtr dib, IntPtr stream, int flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_FIFSupportsReading(int fif);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_FIFSupportsWriting(int fif);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_FIFSupportsExportType(int fif, int type);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_FIFSupportsExportBPP(int fif, int bpp);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FreeImage_GetFormatFromFIF(int fif);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeImage_GetImageType(IntPtr dib);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern uint FreeImage_GetBPP(IntPtr dib);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FreeImage_ConvertTo24Bits(IntPtr dib);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FreeImage_ConvertToStandardType(IntPtr src, int scaleLinear);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeImage_Unload(IntPtr dib);
    }
}
