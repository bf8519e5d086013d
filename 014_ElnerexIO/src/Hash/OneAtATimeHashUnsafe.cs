using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// Hash code generation algorithms.
    /// </summary>	
    public class OneAtATimeHashUnsafe: IHashProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHashUnsafe"/> class.
        /// </summary>
        public OneAtATimeHashUnsafe()
            : this(StreamTreatment.Leave)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHashUnsafe"/> class.
        /// </summary>
        /// <param name="do32bits">if set to <c>true</c> [do32bits].</param>
        public OneAtATimeHashUnsafe(bool do32bits):this(StreamTreatment.Leave,do32bits)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHashUnsafe"/> class.
        /// </summary>
        /// <param name="treatment">The treatment.</param>
        public OneAtATimeHashUnsafe(StreamTreatment treatment)
            : this(treatment,false)
        {
        }
    
        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHashUnsafe"/> class.
        /// </summary>
        /// <param name="treatment">The treatment.</param>
        /// <param name="do32bits">if set to <c>true</c> [do32bits].</param>
        public OneAtATimeHashUnsafe(StreamTreatment treatment, bool do32bits)
        {
            _treatment = treatment;
            // Stored but not read by any hashing path shown.
            _32bits = do32bits;
        }
 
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
            // Produces the same value as OneAtATimeHash over the same bytes.
            return ComputeHash_(key);
        }

        /// <summary>
        /// Computes the hash value for the specified <see cref="T:System.IO.Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="T:System.IO.Stream"/> to be hashed.</param>
        /// <returns>
        /// A byte array containing the hash for the specified input.
        /// </returns>
        public byte[] ComputeHash(Stream stream)
        {
            switch (_treatment)
            {
                case StreamTreatment.Leave:
                    return ComputeHash_(stream);
                default:
                    {
                        byte[] buffer= new byte[stream.Length-stream.Position];				
                        stream.Read(buffer,0,buffer.Length);	
                        return ComputeHash_(buffer);
                    }
            }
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
        #endregion
        #region Helper Methods
        private unsafe byte[] ComputeHash_(byte[] key)
        {
            uint result;
            // Pins the array for the duration of the pointer-based hash.
            fixed (byte* pkey = key)
            {
                // Seed 0xdeadbeef goes into c, and the 32-bit c is the result.
                Hash(pkey, (uint)key.Length, 0xdeadbeef, &result);
            }
            return BitConverter.GetBytes(result);    
        }
        private unsafe byte[] ComputeHash_(Stream stream)
        {
            uint result;
            // Hashes from the current position to the end; the remaining length must fit in an
            // int.
            Hash(stream, (uint)(stream.Length-stream.Position), 0xdeadbeef, &result);
            return BitConverter.GetBytes(result);
        }
        /// <summary>
        /// -------------------------------------------------------------------------------
        /// Mix -- mix 3 32-bit values reversibly.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <param name="c">The c.</param>
        /// <remarks>-------------------------------------------------------------------------------
        /// This is reversible, so any information in (a,b,c) before Mix() is still in
        /// (a,b,c) after Mix().
        /// 
        /// If four pairs of (a,b,c) inputs are run through Mix(), or through Final(), in
        /// which the pairs of (a,b,c) values differ in only a few bits, the resulting
        /// values of (a,b,c) will have a lot of difference for those few bits.  This 
        /// shows very strong avalanching of bits across the values of a,b,c.
        /// </remarks>
        private static unsafe void Mix(uint* a,uint* b,uint* c)
        {
            *a=*a-*b;  *a=*a-*c;  *a=*a^(*c >> 13); 
            *b=*b-*c;  *b=*b-*a;  *b=*b^(*a << 8); 
            *c=*c-*a;  *c=*c-*b;  *c=*c^(*b >> 13); 
            *a=*a-*b;  *a=*a-*c;  *a=*a^(*c >> 12);
            *b=*b-*c;  *b=*b-*a;  *b=*b^(*a << 16);
            *c=*c-*a;  *c=*c-*b;  *c=*c^(*b >> 5); 
            *a=*a-*b;  *a=*a-*c;  *a=*a^(*c >> 3); 
            *b=*b-*c;  *b=*b-*a;  *b=*b^(*a << 10);
            *c=*c-*a;  *c=*c-*b;  *c=*c^(*b >> 15);  
        }

        /// <summary>
        /// -------------------------------------------------------------------------------
        /// Hashing:
        /// </summary>        
        private static unsafe void Hash(Stream stream, uint length, uint initval, uint* result)
        {
            uint a, b, c;   /* variables for hash state */
            uint len= length;
            a = b = 0x9e3779b9; /* the golden ratio; an arbitrary value */
            c = initval;        /* the previous hash value */

            // Full 12-byte blocks are consumed, leaving a tail of 0 to 11 bytes.
            while (len >= 12)    /*------------------------------------ handle most of the key */
            {
                // Past the end of the stream ReadByte yields -1, so length must not exceed the
                // bytes left.
                a += (uint)stream.ReadByte();
                a += (uint)(stream.ReadByte() << 8);
                a += (uint)(stream.ReadByte() << 16);
                a += (uint)(stream.ReadByte() << 24);

                b += (uint)stream.ReadByte();
                b += (uint)(stream.ReadByte() << 8);
                b += (uint)(stream.ReadByte() << 16);
                b += (uint)(stream.ReadByte() << 24);

                c += (uint)stream.ReadByte();
                c += (uint)(stream.ReadByte() << 8);
                c += (uint)(stream.ReadByte() << 16);
                c += (uint)(stream.ReadByte() << 24);

                Mix(&a,&b,&c);
                len -=12;
            }

            // The total length goes into the low byte of c; tail bytes in c start at bit 8 to
            // leave room for it.
            c+=length;
            byte[] buffer = new byte[(int)len];
            // At most 11 bytes, read in a single call.
            stream.Read(buffer,0,(int)len);
            fixed(byte* pKey = buffer)
            {
                // Each case adds its byte and jumps down, so all tail bytes are added from the
                // highest index to 0.
                switch(len)              /* all the case statements fall through */
                {
                    case 11: c+=((uint)pKey[10]<<24);      goto case 10;
                    case 10: c+=((uint)pKey[9]<<16);       goto case 9;
                    case 9 : c+=((uint)pKey[8]<<8);        goto case 8;
                    case 8 : b+=((uint)pKey[7]<<24);       goto case 7;
                    case 7 : b+=((uint)pKey[6]<<16);       goto case 6;
                    case 6 : b+=((uint)pKey[5]<<8);        goto case 5;
                    case 5 : b+=*(&pKey[4]);               goto case 4;
                    case 4 : a+=((uint)pKey[3]<<24);       goto case 3;
                    case 3 : a+=((uint)pKey[2]<<16);       goto case 2;
                    case 2 : a+=((uint)pKey[1]<<8);        goto case 1;
                    case 1 : a+=*pKey;                   
                        break;
                }        
            }
            // The final Mix always runs, so an empty input still mixes the seed and length.
            Mix(&a,&b,&c);
            *result=c;
        }

        /// <summary>
        /// Hashes the specified k.
        /// </summary>
        /// <param name="key">The k.</param>
        /// <param name="length">The length.</param>
        /// <param name="initval">The initval.</param>
        /// <param name="result">The result.</param>
        private static unsafe void Hash(byte* key, uint length, uint initval, uint* result)
        {
            uint a, b, c, len;
            var k = key;
            len= length;
            a= b= 0x9e3779b9; /*the golden ration; an arbitrary value */
            c = initval;         /*the previous hash value */


            /*------------------------------------------- handle most of the key */
            while (len >= 12)
            {
                a+=*k;
                a+=(uint)(k[1]<<8);
                a+=(uint)(k[2]<<16);
                a+=(uint)(k[3]<<24);

                b+=k[4];
                b+=(uint)(k[5]<<8);
                b+=(uint)(k[6]<<16);
                b+=(uint)(k[7]<<24);

                c+=k[8];
                c+=(uint)(k[9]<<8);
                c+=(uint)(k[10]<<16);
                c+=(uint)(k[11]<<24);

                Mix(&a,&b,&c);
                // Advances one full block; the tail switch below indexes from the moved pointer.
                k +=12;
                len -=12;
            }

            // Uses the total length, so the result matches the stream overload.
            c += length;
            switch(len)  
            {
                case 11: c+=((uint)k[10]<<24);          goto case 10;
                case 10: c+=((uint)k[9]<<16);           goto case 9;
                case 9 : c+=((uint)k[8]<<8);            goto case 8;
                case 8 : b+=((uint)k[7]<<24);           goto case 7;
                case 7 : b+=((uint)k[6]<<16);           goto case 6;
                case 6 : b+=((uint)k[5]<<8);            goto case 5;
                case 5 : b+=k[4];                       goto case 4;
                case 4 : a+=((uint)k[3]<<24);           goto case 3;
                case 3 : a+=((uint)k[2]<<16);           goto case 2;
                case 2 : a+=((uint)k[1]<<8);            goto case 1;
                case 1 : a+=*k;                          
                        break;
            }
            Mix(&a,&b,&c);
            *result= c;
        }
        #endregion
        private StreamTreatment _treatment = StreamTreatment.Leave;
        private bool _32bits;
    }
}
