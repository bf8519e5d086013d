using System;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// The array half of the hash: the same lookup3 steps as the stream half, read from a pointer.
    /// </summary>
    public partial class Lookup3HashUnsafe
    {
        /// <summary>
        /// Hashes length bytes at key and returns the final c and b through pc and pb, which hold the
        /// seeds on entry.
        /// </summary>
        private static unsafe void Hash(byte* key, bool bits32, int length, UInt32* pc, UInt32* pb)
        {
            UInt32 a, b, c;
            int remainingLength = length;
            int finalPlacement = unchecked((int)0xdeadbeef) + (remainingLength) + (int)(*pc);
            c = (UInt32)finalPlacement;
            b = (UInt32)finalPlacement;
            a = (UInt32)finalPlacement;
            c += *pb;

            while (remainingLength > 12)
            {
                a += key[0] + ((UInt32)key[1] << 8) + ((UInt32)key[2] << 16) + ((UInt32)key[3] << 24);
                b += key[4] + ((UInt32)key[5] << 8) + ((UInt32)key[6] << 16) + ((UInt32)key[7] << 24);
                c += key[8] + ((UInt32)key[9] << 8) + ((UInt32)key[10] << 16) + ((UInt32)key[11] << 24);
                Mix(&a, &b, &c);
                remainingLength -= 12;
                key += 12;
            }

            switch (remainingLength)
            {
                case 12: c += (UInt32)key[11] << 24; goto case 11;
                case 11: c += (UInt32)key[10] << 16; goto case 10;
                case 10: c += (UInt32)key[9] << 8; goto case 9;
                case 9: c += key[8]; goto case 8;
                case 8: b += (UInt32)key[7] << 24; goto case 7;
                case 7: b += (UInt32)key[6] << 16; goto case 6;
                case 6: b += (UInt32)key[5] << 8; goto case 5;
                case 5: b += key[4]; goto case 4;
                case 4: a += (UInt32)key[3] << 24; goto case 3;
                case 3: a += (UInt32)key[2] << 16; goto case 2;
                case 2: a += (UInt32)key[1] << 8; goto case 1;
                case 1: a += key[0];
                    break;
                case 0:
                    *pc = c;
                    *pb = b;
                    return;
            }
            Final(&a, &b, &c);
            *pc = c;
            *pb = b;
        }
    }
}
