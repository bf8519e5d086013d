using System;
using System.IO;
using System.Text;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// Class Murmur2HashUnsafe.
    /// </summary>
    public class Murmur2HashUnsafe: IHashProvider
    {
        /// <summary>Initializes a new instance of the <see cref="Murmur2HashUnsafe" /> class.</summary>
        public Murmur2HashUnsafe() : this(StreamTreatment.Leave, false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Murmur2HashUnsafe" /> class.</summary>
        /// <param name="treatment">The treatment.</param>
        public Murmur2HashUnsafe(StreamTreatment treatment) : this(treatment, false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Murmur2HashUnsafe" /> class.</summary>
        /// <param name="do32Bits">if set to <c>true</c> [do32 bits].</param>
        public Murmur2HashUnsafe(bool do32Bits): this(StreamTreatment.Leave)
        {
            // The treatment was already set to Leave by the chained constructor; this constructor
            // only sets the flag.
            _do32Bits = do32Bits;
        }

        /// <summary>Initializes a new instance of the <see cref="Murmur2HashUnsafe" /> class.</summary>
        /// <param name="treatment">The treatment.</param>
        /// <param name="do32Bits">if set to <c>true</c> [do32 bits].</param>
        public Murmur2HashUnsafe(StreamTreatment treatment, bool do32Bits)
        {
            _treatment = treatment;
            _do32Bits = do32Bits;
        }

        #region IHashProvider Implementation

        /// <summary>Computes the hash value for the specified byte array.</summary>
        /// <param name="key">The byte array to be hashed.</param>
        /// <returns>A byte array containing the hash for the specified input.</returns>
        public unsafe byte[] ComputeHash(byte[] key)
        {            
            UInt64 result;
            // Pins the array so its address stays fixed while Hash reads through the pointer.
            fixed(void* pKey = key)
            {
                result = Hash(pKey, key.Length, 0xEAEF2E0BU);
            }
            return BitConverter.GetBytes(result);
        }

        /// <summary>Computes the hash value for the specified <see cref="T:System.IO.Stream" />.</summary>
        /// <param name="stream">The <see cref="T:System.IO.Stream" /> to be hashed.</param>
        /// <returns>A byte array containing the hash for the specified input.</returns>
        public byte[] ComputeHash(Stream stream)
        {
            switch(_treatment)
            {
                case StreamTreatment.Leave: 
                    // Reads from the current position to the end; the remaining length must fit in
                    // an int.
                    return BitConverter.GetBytes(Hash(stream, (int)(stream.Length - stream.Position), 0xEAEF2E0BU));

                default: 
                {
                    var buffer = new byte[stream.Length - stream.Position];
                    stream.Read(buffer, 0, buffer.Length);
                    return ComputeHash(buffer);
                }
            }
        }

        /// <summary>
        /// Must give the same value as the pointer overload for the same bytes, since the treatment
        /// setting chooses between them.
        /// </summary>
        private unsafe UInt64 Hash(Stream key,Int32 length,UInt32 seed)
        {
            // 'm' and 'r' are mixing constants generated offline.
            // They're not really 'magic', they just happen to work well.
            const UInt32 m = 0x5bd1e995;
            const Int32 r = 24;

            var remainingLength = (UInt32)length;

            // Initialize the hash to a 'random' value
            UInt64 result = seed ^ remainingLength;

            // Mix 4 bytes at a time into the hash
            while (remainingLength >= 4)
            {
                UInt64 k = (UInt64)key.ReadByte();
                k |= (UInt32)(key.ReadByte() << 8);
                k |= (UInt32)(key.ReadByte() << 16);
                k |= (UInt32)(key.ReadByte() << 24);

                k *= m;
                k ^= k >> r;
                k *= m;
                result *= m;
                result ^= k;
                remainingLength -= 4;
            }

            byte[] buffer = new byte[(int)remainingLength];
            key.Read(buffer,0,(int)remainingLength);
   
            // Handle the last few bytes of the input array
            fixed(byte* pEnd = buffer)
            {
                // Bytes 2 and 1 of the tail are added here. Byte 0 is added for every non-empty
                // tail below, which is why case 1 adds nothing.
                switch (remainingLength)
                {
                    case 1:
                        break;
                    case 2:
                        result ^= (UInt32)(pEnd[1] << 8);
                        break;
                    case 3:
                        result ^= (UInt32)(pEnd[2] << 16);
                        result ^= (UInt32)(pEnd[1] << 8);
                        break;
                }

                // Runs for tails of 1 to 3 bytes; a zero tail skips the extra multiply.
                if (remainingLength > 0)
                {
                    result ^= *pEnd;
                    result *= m;
                }
            }
            // Do a few final mixes of the hash to ensure the last few
            // bytes are well-incorporated.
            result ^= result >> 13;
            result *= m;
            result ^= result >> 15;

            return result;
        }

        /// <summary>
        /// Reads length bytes from key; the caller must keep that memory pinned and at least that
        /// long.
        /// </summary>
        private unsafe UInt64 Hash(void* key,Int32 length,UInt32 seed)
        {
            // 'm' and 'r' are mixing constants generated offline.
            // They're not really 'magic', they just happen to work well.
            const UInt32 m = 0x5bd1e995;
            const Int32 r = 24;

            var remainingLength = (UInt32)length;

            // Initialize the hash to a 'random' value
            UInt64 result = seed ^ remainingLength;
            // Mix 4 bytes at a time into the hash
            var pKey = (byte*)key;

            while (remainingLength >= 4)
            {
                // Little-endian assembly: bytes 01 02 03 04 give 0x04030201, independent of the
                // platform's byte order.
                UInt64 k = *pKey;
                k |= (UInt32)(pKey[1] << 8);
                k |= (UInt32)(pKey[2] << 16);
                k |= (UInt32)(pKey[3] << 24);

                k *= m;
                k ^= k >> r;
                k *= m;
                result *= m;
                result ^= k;
                pKey += 4;
                remainingLength -= 4;
            }

            // Handle the last few bytes of the input array
            switch (remainingLength)
            {
                // Mirrors the stream overload; byte 0 is added after the switch.
                case 1:
                    break;
                case 2:
                    result ^= (UInt32)(pKey[1] << 8);
                    break;
                case 3:
                    result ^= (UInt32)(pKey[2] << 16);
                    result ^= (UInt32)(pKey[1] << 8);
                    break;
            }
            if (remainingLength > 0)
            {
                result ^= *pKey;
                result *= m;
            }
            
            // Do a few final mixes of the hash to ensure the last few
            // bytes are well-incorporated.
            result ^= result >> 13;
            result *= m;
            result ^= result >> 15;

            return result;
        }
        #endregion
        #region Dispose Pattern

        /// <summary>Performs tasks associated with freeing, releasing, or resetting managed resources. In particular, the underlying hashing algorithm is disposed</summary>
        public void Dispose()
        {
        }
        #endregion

        private bool _do32Bits;
        private readonly StreamTreatment _treatment;
    }
}
