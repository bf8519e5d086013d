using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Elnerex.IO.Hash
{
    /// <summary>
    /// Hash code generation algorithms.
    /// </summary>	
    public class OneAtATimeHash: IHashProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHash"/> class.
        /// </summary>
        public OneAtATimeHash()
            : this(StreamTreatment.Leave)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneAtATimeHash"/> class.
        /// </summary>
        /// <param name="treatment">The treatment.</param>
        public OneAtATimeHash(StreamTreatment treatment)
        {
            // Any treatment other than Leave buffers the remaining stream in memory before
            // hashing.
            _treatment = treatment;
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
            uint result=0;
            // initval 0xdeadbeef seeds c; only the final c, 32 bits, is returned, as 4 bytes.
            Hash(key,(uint)key.Length,0xdeadbeef,ref result);	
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
        static void Mix(ref uint a, ref uint b, ref uint c)
        {
            // The shift amounts 13, 8, 13, 12, 16, 5, 3, 10, 15 and their order define the output;
            // all arithmetic wraps modulo 2^32.
            a=a-b;  a=a-c;  a=a^(c >> 13);
            b=b-c;  b=b-a;  b=b^(a << 8);
            c=c-a;  c=c-b;  c=c^(b >> 13);
            a=a-b;  a=a-c;  a=a^(c >> 12);
            b=b-c;  b=b-a;  b=b^(a << 16);
            c=c-a;  c=c-b;  c=c^(b >> 5);
            a=a-b;  a=a-c;  a=a^(c >> 3);
            b=b-c;  b=b-a;  b=b^(a << 10);
            c=c-a;  c=c-b;  c=c^(b >> 15);
        }

        /// <summary>
        /// Must match the array overload for the same bytes; reads exactly length bytes from the
        /// current position.
        /// </summary>
        static void Hash(Stream stream, uint length, uint initval, ref uint result)
        {
            uint a, b, c;   /* variables for hash state */
            uint len= length;
            a = b = 0x9e3779b9; /* the golden ratio; an arbitrary value */
            c = initval;        /* the previous hash value */
            
            // Unlike the 3-word variant, full 12-byte blocks are consumed here, so the tail holds
            // 0 to 11 bytes. For example, 12 bytes give one block and an empty tail.
            while (len >= 12)    /*------------------------------------ handle most of the key */
            {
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

                Mix(ref a,ref b,ref c);
                len -=12;
            }

            // Adds the total length, not the tail length, so inputs that differ only by trailing
            // zero bytes still hash apart.
            c+=length;
            byte[] buffer = new byte[(int)len];
            stream.Read(buffer,0,(int)len);
            // The tail can never be 12 bytes, so byte 11 never lands in c here, and the low byte
            // of c keeps the length.
            switch(len)              /* all the case statements fall through */
            {
                // Tail bytes 8 to 10 go into c starting at bit 8.
                case 11: c+=((uint)buffer[10]<<24);      goto case 10;
                case 10: c+=((uint)buffer[9]<<16);       goto case 9;
                case 9 : c+=((uint)buffer[8]<<8);        goto case 8;
                case 8 : b+=((uint)buffer[7]<<24);       goto case 7;
                case 7 : b+=((uint)buffer[6]<<16);       goto case 6;
                case 6 : b+=((uint)buffer[5]<<8);        goto case 5;
                case 5 : b+=buffer[4];                   goto case 4;
                case 4 : a+=((uint)buffer[3]<<24);       goto case 3;
                case 3 : a+=((uint)buffer[2]<<16);       goto case 2;
                case 2 : a+=((uint)buffer[1]<<8);        goto case 1;
                case 1 : a+=buffer[0];                  
                        break;
            }
            // The last Mix always runs, even with an empty tail.
            Mix(ref a,ref b,ref c);
            result=c;
        }
        /// <summary>
        /// Reads length bytes of k starting at index 0; length must not exceed k.Length.
        /// </summary>
        static void Hash(byte[] k, uint length, uint initval,ref uint result)
        {
            uint a, b, c, len;
            int currentIndex = 0; 
            len= length;
            a= b= 0x9e3779b9; /*the golden ration; an arbitrary value */
            c = initval;         /*the previous hash value */


            /*------------------------------------------- handle most of the key */
            while (len >= 12)
            {
                a+=k[currentIndex];
                a+=(uint)(k[currentIndex+1]<<8);
                a+=(uint)(k[currentIndex+2]<<16);
                a+=(uint)(k[currentIndex+3]<<24);

                b+=k[currentIndex+4];
                b+=(uint)(k[currentIndex+5]<<8);
                b+=(uint)(k[currentIndex+6]<<16);
                b+=(uint)(k[currentIndex+7]<<24);

                c+=k[currentIndex+8];
                c+=(uint)(k[currentIndex+9]<<8);
                c+=(uint)(k[currentIndex+10]<<16);
                c+=(uint)(k[currentIndex+11]<<24);

                Mix(ref a,ref b,ref c);
                currentIndex +=12;
                len -=12;
            }

            // Bytes 8 to 10 of the tail are shifted past bit 8 so they do not overlap the length
            // added here.
            c += length;
            switch(len) 
            {
                case 11: c+=((uint)k[currentIndex+10]<<24);   goto case 10;
                case 10: c+=((uint)k[currentIndex+9]<<16);    goto case 9;
                case 9 : c+=((uint)k[currentIndex+8]<<8);     goto case 8;
                case 8 : b+=((uint)k[currentIndex+7]<<24);    goto case 7;
                case 7 : b+=((uint)k[currentIndex+6]<<16);    goto case 6;
                case 6 : b+=((uint)k[currentIndex+5]<<8);     goto case 5;
                case 5 : b+=k[currentIndex+4];                goto case 4;
                case 4 : a+=((uint)k[currentIndex+3]<<24);    goto case 3;
                case 3 : a+=((uint)k[currentIndex+2]<<16);    goto case 2;
                case 2 : a+=((uint)k[currentIndex+1]<<8);     goto case 1;
                case 1 : a+=k[currentIndex];                   
                        break;
            }
            Mix(ref a,ref b,ref c);
            result= c;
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
            switch (_treatment)
            {
                case StreamTreatment.Leave:
                    {
                        uint result = 0;
                        // Hashes from the current position to the end and leaves the stream there.
                        Hash(stream,(uint)(stream.Length-stream.Position),0xdeadbeef,ref result);	
                        return BitConverter.GetBytes(result);
                    }
                default:
                    {
                        // Buffers the remainder in one Read call; the resulting hash must equal
                        // the streamed one for the same bytes.
                        byte[] buffer = new byte[stream.Length-stream.Position];                
                        stream.Read(buffer,0,buffer.Length);    

                        return ComputeHash(buffer);
                    }
            }
        }
        #endregion

        private StreamTreatment _treatment = StreamTreatment.Leave;
    }
}
