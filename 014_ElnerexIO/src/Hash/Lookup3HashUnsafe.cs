using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// Hash code generation algorithms.
    /// </summary>	
    public partial class Lookup3HashUnsafe: IHashProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Lookup3HashUnsafe"/> class.
        /// </summary>
        public Lookup3HashUnsafe()
            : this(StreamTreatment.Leave)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lookup3HashUnsafe"/> class.
        /// </summary>
        /// <param name="treatment">The treatment.</param>
        public Lookup3HashUnsafe(StreamTreatment treatment)
            : this(treatment, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lookup3HashUnsafe"/> class.
        /// </summary>
        /// <param name="do32bits">if set to <c>true</c> [do32bits].</param>
        public Lookup3HashUnsafe(bool do32bits)
            : this(StreamTreatment.Leave, do32bits)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Lookup3HashUnsafe"/> class.
        /// </summary>
        /// <param name="treatment">The treatment.</param>
        /// <param name="do32bits">if set to <c>true</c> [do32bits].</param>
        public Lookup3HashUnsafe(StreamTreatment treatment, bool do32bits)
        {
            // The treatment decides whether stream input is read byte by byte or buffered first;
            // the stream hashing path shown here never uses do32bits.
            _treatment = treatment;
            _do32bits = do32bits;
        }

        #region Dispose Pattern
        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting managed resources.
        /// In particular, the underlying hashing algorithm is disposed
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
        #region IHashProvider Implementation

        /// <summary>
        /// Computes the hash value for the specified byte array.
        /// </summary>
        /// <param name="key">The byte array to be hashed.</param>
        /// <returns>
        /// A byte array containing the hash for the specified input.
        /// </returns>
        public byte[] ComputeHash(byte[] key)
        {
            return ComputeHash_(key);
        }

        /// <summary>
        /// Seeds the state as b in the low 32 bits and a in the high 32 bits of the 8-byte result,
        /// so changing either seed changes every stored hash.
        /// </summary>
        private unsafe byte[] ComputeHash_(byte[] key)
        {
            UInt32 a=0xBABADABAU;
            UInt32 b=0xEAEF2E0BU;
            fixed(byte* pKey = key)
            {
                Hash(pKey, _do32bits, key.Length, &a, &b);	
            }
            // Packs b as the low word and a as the high word, for example a=1, b=2 gives the
            // 64-bit value 0x0000000100000002.
            return BitConverter.GetBytes( b + ((UInt64)a << 32));
        }
        /// <summary>
        /// Hashes from the current position to the end, so the caller's position matters and the
        /// stream is left at its end.
        /// </summary>
        private unsafe byte[] ComputeHash_(Stream stream)
        {
            UInt32 a=0xBABADABAU;
            UInt32 b=0xEAEF2E0BU;				
            // Assumes the bytes left fit in an int; streams of 2 GB or more overflow this cast.
            Hash( stream, (int)(stream.Length-stream.Position), _do32bits, &a, &b);
            return BitConverter.GetBytes( b + ((UInt64)a << 32));
        }
        /// <summary>
        /// Reads exactly length bytes from the stream and returns the final c and b through pc and
        /// pb, which hold the seeds on entry.
        /// </summary>
        private static unsafe void Hash(Stream key,int length,bool bits32,UInt32* pc, UInt32* pb)
        {

            UInt32 a,b,c; /* internal state */
            int remainingLength = length;
            // The length is mixed into the initial state, so inputs that differ only in trailing
            // zero bytes still hash differently.
            int finalPlacement = unchecked((int)0xdeadbeef) + (remainingLength) + (int)(*pc);
            c = (UInt32)finalPlacement;
            b = (UInt32)finalPlacement;
            a = (UInt32)finalPlacement;
            c += *pb;

            /*------------------------------------------------- handle most of the key */
            while (remainingLength > 12)
            {
                // Bytes are taken little-endian into a, then b, then c. ReadByte returns -1 at the
                // end of the stream, which this cast turns into all ones.
                a += (UInt32)key.ReadByte();
                a += (UInt32)(key.ReadByte()<<8);
                a += (UInt32)(key.ReadByte()<<16);
                a += (UInt32)(key.ReadByte()<<24);
                b += (UInt32)key.ReadByte();
                b += (UInt32)(key.ReadByte()<<8);
                b += (UInt32)(key.ReadByte()<<16);
                b += (UInt32)(key.ReadByte()<<24);
                c += (UInt32)key.ReadByte();
                c += (UInt32)(key.ReadByte()<<8);
                c += (UInt32)(key.ReadByte()<<16);
                c += (UInt32)(key.ReadByte()<<24);
                Mix(&a,&b,&c);
                remainingLength -= 12;

            }

            /*------------------------------------------- handle the last 12 bytes */

            byte[] buffer = new byte[remainingLength]; 
            // At most 12 bytes remain here; the buffer is exactly that size, so the switch below
            // indexes only what was read.
            key.Read(buffer,0,remainingLength);
            
            fixed(byte* pKeyEnd = buffer)
            { 

                // Each case adds one byte and jumps to the next lower case, so a tail of n bytes
                // adds bytes n-1 down to 0.
                switch(remainingLength) /* all the case statements fall through */
                {   
                    case 12: c+=(UInt32)pKeyEnd[11]<<24;  goto case 11;
                    case 11: c+=(UInt32)pKeyEnd[10]<<16;  goto case 10;
                    case 10: c+=(UInt32)pKeyEnd[9]<<8;    goto case 9;
                    case 9 : c+=(UInt32)pKeyEnd[8];         goto case 8;
                    case 8 : b+=(UInt32)pKeyEnd[7]<<24;   goto case 7;
                    case 7 : b+=(UInt32)pKeyEnd[6]<<16;   goto case 6;
                    case 6 : b+=(UInt32)pKeyEnd[5]<<8;    goto case 5;
                    case 5 : b+=(UInt32)pKeyEnd[4];       goto case 4;
                    case 4 : a+=(UInt32)pKeyEnd[3]<<24;   goto case 3;
                    case 3 : a+=(UInt32)pKeyEnd[2]<<16;   goto case 2;
                    case 2 : a+=(UInt32)pKeyEnd[1]<<8;    goto case 1;
                    case 1 : a+=(UInt32)pKeyEnd[0];        
                            break;
                    // An empty tail, which only happens for a zero-length input, returns the state
                    // without Final.
                    case 0 :*pc=c;
                            *pb=b;
                            return;  
                }
            }
            // Final runs only when at least one tail byte was added.
            Final(&a,&b,&c);
            *pc=c;
            *pb=b;

        }

        /// <summary>
        /// -------------------------------------------------------------------------------
        /// Mix -- mix 3 32-bit values reversibly.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <param name="c">The c.</param>
        /// <remarks>
        /// -------------------------------------------------------------------------------
        /// This is reversible, so any information in (a,b,c) before Mix() is still in
        /// (a,b,c) after Mix().
        /// 
        /// If four pairs of (a,b,c) inputs are run through Mix(), or through Final(), in
        /// which the pairs of (a,b,c) values differ in only a few bits, the resulting
        /// values of (a,b,c) will have a lot of difference for those few bits.  This 
        /// shows very strong avalanching of bits across the values of a,b,c.
        /// </remarks>
        private static unsafe void Mix(UInt32* a,UInt32* b,UInt32* c)
        {
			// The rotation amounts 4, 6, 8, 16, 19 and 4 and their order define the hash; changing
			// any of them changes every stored value.
			UInt32 k=4;
			*a=*a-*c;  *a=*a^Rot(c,&k);  *c=*c+*b;			
			k=6;
			*b=*b-*a;  *b=*b^Rot(a,&k);  *a=*a+*c;			
			k=8;
			*c=*c-*b;  *c=*c^Rot(b,&k);  *b=*b+*a;			
			k = 16;
			*a=*a-*c;  *a=*a^Rot(c,&k);  *c=*c+*b;			
			k=19;
			*b=*b-*a;  *b=*b^Rot(a,&k);  *a=*a+*c;			
			k=4;  
			*c=*c-*b;  *c=*c^Rot(b,&k);  *b=*b+*a;		
        }

        /// <summary>
        /// -------------------------------------------------------------------------------
        /// Rot -- rotate x with k steps
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="k">The k.</param>
        /// <returns>The hash value for x rotated with k steps.</returns>
        private static unsafe UInt32 Rot(UInt32* x, UInt32* k) 
        {
            // k must lie in 1..31. C# masks shift counts to five bits, so k=0 would shift right by
            // 32, which acts as 0 and returns x unchanged.
            return ((*x)<<(int)*k) | ((*x)>>(32-(int)*k)); 
            
        }
        /// <summary>
        /// -------------------------------------------------------------------------------
        /// Final -- final mixing of 3 32-bit values (a,b,c) into c
        /// </summary>        
        /// <remarks>
        /// Pairs of (a,b,c) values differing in only a few bits will usually
        /// produce values of c that look totally different.  This was tested for
        /// pairs that differed by one bit, by two bits, in any combination of top bits of
        /// (a,b,c), or in any combination of bottom bits of (a,b,c).
        /// 
        /// (a+(1<<i), b, c) vs (a, b, c) for all i 
        /// (a,b+(1<<i), c) vs (a, b, c)
        /// (a,b,c+(1<<i)) vs (a, b, c)
        /// (a+(1<<i)+(1<<j), b, c)
        /// (a+(1<<i)-(1<<j), b, c)
        /// etc.
        /// 
        /// No funnels:
        /// Bit 2^^(-N) of c.  N=1:8,  8:256, 256:65536
        /// has no funnels.  Every input bit affects every bit at and above it.
        /// </remarks>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <param name="c">The c.</param>
        private static unsafe void Final(UInt32* a,UInt32* b,UInt32* c)
        {
            // The rotation amounts 14, 11, 25, 16, 4, 14 and 24 are part of the output definition,
            // as are the amounts in Mix.
            UInt32 k=14;
            *c=*c^*b; *c=*c-Rot(b,&k);
            k=11;
            *a=*a^*c; *a=*a-Rot(c,&k);
            k=25;
            *b=*b^*a; *b=*b-Rot(a,&k);
            k=16;
            *c=*c^*b; *c=*c-Rot(b,&k);
            k=4;
            *a=*a^*c; *a=*a-Rot(c,&k);
            k=14;
            *b=*b^*a; *b=*b-Rot(a,&k);
            k=24;
            *c=*c^*b; *c=*c-Rot(b,&k);
        }

        /// <summary>
        /// Computes the hash value for the specified <see cref="T:System.IO.Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="T:System.IO.Stream"/> to be hashed.</param>
        /// <returns>
        /// A byte array containing the hash for the specified input.
        /// </returns>
        public byte[] ComputeHash(System.IO.Stream stream)
        {
            // Leave hashes straight from the stream. Any other treatment first copies the rest of
            // the stream into memory and uses the array path, which can yield a different value
            // for the same bytes.
            switch (_treatment)
            {
                case StreamTreatment.Leave:
                    return ComputeHash_(stream);
                default:
                    {
                        // Allocates the whole remainder at once; a single Read call may return
                        // fewer bytes than requested, and the buffer is hashed as allocated.
                        byte[] buffer= new byte[stream.Length-stream.Position];				
                        stream.Read(buffer,0,buffer.Length);	
                        return ComputeHash_(buffer);
                    }
            }
        }
        #endregion

        private bool _do32bits = true;
        private StreamTreatment _treatment = StreamTreatment.Leave;
    }
}
