/*
 * Sends one length-prefixed message over a local outbound named pipe. Init connects and blocks
 * until the server is listening, then SendFace writes the length followed by the payload. Errors
 * while sending are shown in a message box rather than thrown.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Windows.Forms;

namespace FaceDetector
{
    class Sender : IDisposable
    {
        NamedPipeClientStream pipe;

        public void Dispose()
        {
            pipe.Dispose();
        }

        internal void Init()
        {
            pipe = new NamedPipeClientStream(".", "FaceCropPipe3", PipeDirection.Out);
            pipe.Connect();
        }

        internal void SendFace(byte[] data)
        {
            try
            {
                if (!pipe.IsConnected)
                    return;

                // A null face still sends a zero length and no payload, so the reader always
                // receives a length prefix.
                byte[] dataBytesArr = GetByteSize(data);
                using (StreamWriter sw = new StreamWriter(pipe))
                {
                    pipe.Write(dataBytesArr, 0, dataBytesArr.Length);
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
                MessageBox.Show($"{ex.Message}{Environment.NewLine}{ex.StackTrace}");
            }
        }

        private byte[] GetByteSize(byte[] data)
        {
            // An int gives 4 bytes in the machine's byte order; for example, a length of 300 on a
            // little-endian machine becomes 2C 01 00 00.
            var res = BitConverter.GetBytes(data == null ? 0 : data.Length);
            if (res.Length != 4)
                return new byte[4];
            return res;
        }
    }
}
