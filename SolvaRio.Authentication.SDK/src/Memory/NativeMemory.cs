using System;

namespace SolvaRio.Authentication.SDK.Memory
{
    /// <summary>
    /// A growing buffer of its own (not pooled) that the writer loop serializes each outgoing
    /// message into. It is a managed array, so that a buffer disposed while a write is still
    /// copying from it cannot corrupt memory.
    /// </summary>
    internal sealed class NativeMemory<T> : IMemory<T> where T : struct
    {
        private T[] _buffer;

        public NativeMemory(int size)
        {
            _buffer = new T[size];
            Length = size;
        }

        public int Length { get; private set; }

        public Span<T> Span => new Span<T>(_buffer, 0, Length);

        public Memory<T> Memory => new Memory<T>(_buffer, 0, Length);

        /// <summary>
        /// Sets Length to size, growing the array when it is too short.
        /// </summary>
        public void Resize(int size, bool isKeepData = true)
        {
            if (size > _buffer.Length)
            {
                var larger = new T[Math.Max(size, _buffer.Length * 2)];
                if (isKeepData)
                {
                    Array.Copy(_buffer, larger, Length);
                }

                _buffer = larger;
            }

            Length = size;
        }

        /// <summary>
        /// Writes one frame: the 4-byte length of the payload (machine order, as PipeConnectionBase
        /// reads it) and the payload, obj serialized by ObjectSerializer. Returns the frame's size,
        /// length prefix included; the buffer grows to hold it.
        /// </summary>
        public int WriteObject(object obj)
        {
            if (typeof(T) != typeof(byte))
            {
                throw new NotSupportedException("Objects are written to byte memory only.");
            }

            byte[] payload = ObjectSerializer.Serialize(obj);
            int size = payload.Length + sizeof(int);
            if (size > _buffer.Length)
            {
                Resize(size, false);
            }

            var bytes = (byte[])(object)_buffer;
            BitConverter.GetBytes(payload.Length).CopyTo(bytes, 0);
            payload.CopyTo(bytes, sizeof(int));
            return size;
        }

        public void Dispose()
        {
            _buffer = Array.Empty<T>();
            Length = 0;
        }
    }
}
