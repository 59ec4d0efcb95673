using System;
using System.Buffers;

namespace SolvaRio.Authentication.SDK.Memory
{
    /// <summary>
    /// A buffer rented from the shared array pool. Length is the part in use: the requested size
    /// at first, the size of the last copy after CopyFromMemory. Buffer may be longer than Length.
    /// </summary>
    internal sealed class PooledMemory<T> : IMemory<T>
    {
        private T[] _buffer;

        public PooledMemory(int size)
        {
            _buffer = ArrayPool<T>.Shared.Rent(Math.Max(size, 1));
            Length = size;
        }

        public T[] Buffer => _buffer;

        public int Length { get; private set; }

        public Span<T> Span => new Span<T>(_buffer, 0, Length);

        public Memory<T> Memory => new Memory<T>(_buffer, 0, Length);

        /// <summary>
        /// Sets Length to size, renting a longer array when the current one is too short.
        /// </summary>
        public void Resize(int size, bool isKeepData = true)
        {
            if (size > _buffer.Length)
            {
                var larger = ArrayPool<T>.Shared.Rent(size);
                if (isKeepData)
                {
                    Array.Copy(_buffer, larger, Length);
                }

                ArrayPool<T>.Shared.Return(_buffer);
                _buffer = larger;
            }

            Length = size;
        }

        /// <summary>
        /// Copies memory to the start of the buffer; Length becomes memory's length.
        /// </summary>
        public void CopyFromMemory(Memory<T> memory)
        {
            Resize(memory.Length, false);
            memory.Span.CopyTo(_buffer);
        }

        public void Dispose()
        {
            var buffer = _buffer;
            if (buffer != null && buffer.Length > 0)
            {
                _buffer = Array.Empty<T>();
                Length = 0;
                ArrayPool<T>.Shared.Return(buffer);
            }
        }
    }
}
