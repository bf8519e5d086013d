using System;
using System.IO;
using System.Text;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// Class Murmur2Hash.
    /// </summary>
    public class Murmur2Hash: IHashProvider
    {
        /// <summary>Initializes a new instance of the <see cref="Murmur2Hash" /> class.</summary>
        public Murmur2Hash() : this(StreamTreatment.Leave)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Murmur2Hash" /> class.</summary>
        /// <param name="treatment">The treatment.</param>
        public Murmur2Hash(StreamTreatment treatment)
        {
            // Only Leave reads the stream incrementally; every other value buffers the remainder
            // in memory.
            _treatment = treatment;
        }

        #region IHashProvider Implementation

        /// <summary>Computes the hash value for the specified byte array.</summary>
        /// <param name="key">The byte array to be hashed.</param>
        /// <returns>A byte array containing the hash for the specified input.</returns>
        public byte[] ComputeHash(byte[] key)
        {
            // Seed 0xEAEF2E0B; the 64-bit result is returned as 8 bytes.
            return BitConverter.GetBytes(Hash(key, key.Length, 0xEAEF2E0BU));
        }

        /// <summary>Computes the hash value for the specified <see cref="T:System.IO.Stream" />.</summary>
        /// <param name="stream">The <see cref="T:System.IO.Stream" /> to be hashed.</param>
        /// <returns>A byte array containing the hash for the specified input.</returns>
        public byte[] ComputeHash(Stream stream)
        {
            switch(_treatment)
            {
            case StreamTreatment.Leave: 
                // Hashes from the current position to the end and leaves the stream there; the
                // length must fit in an int.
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
        /// The hash and k are 64-bit, so products are not reduced modulo 2^32 and results differ
        /// from a 32-bit MurmurHash2 over the same bytes.
        /// </summary>
        private UInt64 Hash(byte[] key, Int32 length, UInt32 seed)
        {
            // 'm' and 'r' are mixing constants generated offline.
            // They're not really 'magic', they just happen to work well.
            const UInt32 m = 0x5bd1e995;

            UInt32 remainingLength = (UInt32)length;
            const Int32 r = 24;

            // Initialize the hash to a 'random' value
            UInt64 hash = seed ^ (UInt32)length;

            int currentIndex = 0;
            // Mix 4 bytes at a time into the hash
            while (remainingLength >= 4)
            {
                // Assembles four bytes little-endian. For example, bytes 01 02 03 04 give
                // k=0x04030201.
                UInt64 k = key[currentIndex];
                k |= (UInt32)(key[currentIndex + 1] << 8);
                k |= (UInt32)(key[currentIndex + 2] << 16);
                k |= (UInt32)(key[currentIndex + 3] << 24);

                k *= m;
                // r=24 shifts the high bits of the product down into the low byte.
                k ^= k >> r;
                k *= m;
                hash *= m;
                hash ^= k;
                currentIndex += 4;
                remainingLength -= 4;
            }

            // The length modulo 4 selects the tail. For example, 7 bytes give one block and a
            // 3-byte tail, and lengths that are multiples of 4 skip the tail.
            switch (remainingLength)
            {
                case 1:
                {

                        hash ^= key[currentIndex];
                        hash *= m;
                    break;
                }
                case 2:
                    {

                        hash ^= (UInt32)(key[currentIndex + 1] << 8);
                        hash ^= key[currentIndex];
                        hash *= m;
                    break;
                     
                    }
                case 3:
                    {

                        hash ^= (UInt32)(key[currentIndex + 2] << 16);
                        hash ^= (UInt32)(key[currentIndex + 1] << 8);
                        hash ^= key[currentIndex];
                        hash *= m;
                        break;
                    }
            }

            // Do a few final mixes of the hash to ensure the last few
            // bytes are well-incorporated.
            hash ^= hash >> 13;
            hash *= m;
            hash ^= hash >> 15;

            return hash;
        } 
        /// <summary>
        /// Must produce the same value as the array overload for the same bytes, so both bodies
        /// have to change together.
        /// </summary>
        private UInt64 Hash(Stream key, Int32 length, UInt32 seed)
        {
            // 'm' and 'r' are mixing constants generated offline.
            // They're not really 'magic', they just happen to work well.
            const UInt32 m = 0x5bd1e995;

            UInt32 remainingLength = (UInt32)length;

            // Initialize the hash to a 'random' value
            UInt64 hash = seed ^ (UInt32)length;

            while (remainingLength >= 4)
            {
                // ReadByte returns -1 past the end of the stream, so length must not exceed the
                // bytes actually left.
                UInt64 k = (UInt64)key.ReadByte();
                k |= (UInt32)(key.ReadByte() << 8);
                k |= (UInt32)(key.ReadByte() << 16);
                k |= (UInt32)(key.ReadByte() << 24);

                k *= m;
                k ^= k >> 24;
                k *= m;
                hash *= m;
                hash ^= k;
                remainingLength -= 4;
            }

            // At most 3 bytes remain, read in one call into a buffer of exactly that size.
            byte[] buffer = new byte[(int)remainingLength];
            key.Read(buffer,0,(int)remainingLength);

            switch (remainingLength)
            {
                case 1:
                    {

                        hash ^= buffer[0];
                        hash *= m;
                        break;
                    }
                case 2:
                    {

                        hash ^= (UInt32)(buffer[1] << 8);
                        hash ^= buffer[0];
                        hash *= m;
                        break;

                    }
                case 3:
                    {

                        hash ^= (UInt32)(buffer[2] << 16);
                        hash ^= (UInt32)(buffer[1] << 8);
                        hash ^= buffer[0];
                        hash *= m;
                        break;
                    }
            }

            // Do a few final mixes of the hash to ensure the last few
            // bytes are well-incorporated.
            hash ^= hash >> 13;
            hash *= m;
            hash ^= hash >> 15;

            return hash;
        }
        #endregion
        #region Dispose Pattern

        /// <summary>Performs tasks associated with freeing, releasing, or resetting managed resources. In particular, the underlying hashing algorithm is disposed</summary>
        public void Dispose()
        { 
        }
        #endregion

        private readonly StreamTreatment _treatment = StreamTreatment.Leave;
    }
}
