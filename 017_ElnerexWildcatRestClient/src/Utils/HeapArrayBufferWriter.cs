using System;
using System.Buffers;

namespace Elnerex.Wildcat.RestClient.Utils
{
    /// <summary>
    /// A growable array on the heap that a Utf8JsonWriter writes into; WrittenMemory is the part
    /// written so far.
    /// </summary>
    public sealed class HeapArrayBufferWriter<T> : IBufferWriter<T>
    {
        private T[] _buffer = new T[256];
        private int _index;

        public ReadOnlyMemory<T> WrittenMemory => _buffer.AsMemory(0, _index);

        public void Advance(int count)
        {
            _index += count;
        }

        public Memory<T> GetMemory(int sizeHint = 0)
        {
            Grow(sizeHint);
            return _buffer.AsMemory(_index);
        }

        public Span<T> GetSpan(int sizeHint = 0)
        {
            Grow(sizeHint);
            return _buffer.AsSpan(_index);
        }

        private void Grow(int sizeHint)
        {
            int needed = _index + Math.Max(sizeHint, 1);
            if (needed > _buffer.Length)
            {
                Array.Resize(ref _buffer, Math.Max(needed, _buffer.Length * 2));
            }
        }
    }
}
