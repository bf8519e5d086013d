using System;
using System.IO;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// How a hash provider reads a stream.
    /// </summary>
    public enum StreamTreatment
    {
        /// <summary>Hash from the current position straight from the stream.</summary>
        Leave = 0,
        /// <summary>Copy the rest of the stream into memory first and hash the bytes.</summary>
        Buffer = 1
    }

    /// <summary>
    /// A non-cryptographic hash over bytes or a stream.
    /// </summary>
    public interface IHashProvider : IDisposable
    {
        byte[] ComputeHash(byte[] key);
        byte[] ComputeHash(Stream stream);
    }
}
