/*
 * Writes length-prefixed byte blocks to a local named pipe called FaceCropPipe as an outbound-only
 * client. Init must run before SendFace or Dispose, since both use the pipe it creates.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Windows.Forms;

namespace FaceDetector
{
    internal class Sender : IDisposable
    {
        private NamedPipeClientStream pipe;

        public void Dispose()
        {
            pipe.Dispose();
        }

        internal void Init()
        {
            pipe = new NamedPipeClientStream(".", "FaceCropPipe", PipeDirection.Out);
            // Connect with no timeout blocks until a server opens the pipe.
            pipe.Connect();
        }

        internal void SendFace(byte[] data)
        {
            try
            {
                if (pipe.IsConnected == false)
                    return;

                byte[] bytes = GetByteSize(data);

                // Disposing this writer also closes pipe, since StreamWriter closes the stream it
                // wraps.
                using (StreamWriter sw = new StreamWriter(pipe))
                {
                    // A 4-byte length goes first, then the payload; a null payload sends a length
                    // of 0 and nothing else.
                    pipe.Write(bytes, 0, bytes.Length);
                    pipe.Flush();
                    pipe.WaitForDrain();

                    if (data != null)
                    {
                        pipe.Write(data, 0, data.Length);
                        pipe.Flush();
                        pipe.WaitForDrain();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown in a message box and swallowed, so callers never see an
                // exception from this method.
                MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        private byte[] GetByteSize(byte[] data)
        {
            // BitConverter uses the machine's byte order; on a little-endian machine a length of
            // 1000 becomes E8 03 00 00.
            byte[] size = BitConverter.GetBytes((data == null) ? 0 : data.Length);

            // byte array size is 4. len value has to be 4
            byte[] buf = new byte[4];
            if (size.Length == 4)
                buf = size;

            return buf;
        }
    }
}
