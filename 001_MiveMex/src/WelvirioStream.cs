/*
 * Reads and writes values to a file, URL or caller-supplied stream, either as whitespace-separated
 * text tokens or as binary, with optional gzip compression. stOpenStream opens the raw media and
 * wraps it, detecting gzip on input by reading one probe byte. stOpenDataStream then adds a
 * BinaryReader or BinaryWriter for the binary form, and stCloseStream flushes or closes whatever
 * was opened. Every Read and Write method branches on save_format, so writer and reader must use
 * the same format and charset. Ints travel as hex in text, strings are length-prefixed, objects
 * are written as indexes resolved against object_list, and most I/O failures set the shared error
 * flag instead of throwing.
 */
using System;
using System.Text;

using System.IO;
using System.IO.Compression;


using System.Diagnostics;

namespace MiveMex
{
class WelvirioStream
{
/// <summary>
/// Every one of these properties reads and writes the same open_mode field, so setting any of them
/// changes the mode that stOpenDataStream switches on.
/// </summary>
internal int type { get => open_mode; set => open_mode = value; }
internal int mode { get => open_mode; set => open_mode = value; }
internal int io_mode { get => open_mode; set => open_mode = value; }
internal int msg_type { get => open_mode; set => open_mode = value; }
internal int op { get => open_mode; set => open_mode = value; }
internal int rw { get => open_mode; set => open_mode = value; }
internal int io_type { get => open_mode; set => open_mode = value; }
internal int obj_type { get => open_mode; set => open_mode = value; }
internal int rw_mode { get => open_mode; set => open_mode = value; }
internal int xflags { get => open_mode; set => open_mode = value; }
internal int orig_mode_cnt { get => open_mode; set => open_mode = value; }
/// <summary>
/// Every Read and Write method takes its binary path only when save_format equals WELVIRIO_BINARY;
/// any other value, including the WELVIRIO_PROTO given to new streams, selects the text form.
/// </summary>
private const int WELVIRIO_PROTO = 2;
private const int WELVIRIO_BINARY = 1;

/// <summary>
/// The open_mode values that stOpenStream and stOpenDataStream switch on; any other value reaches
/// an internal-error default.
/// </summary>
private const int WELVIRIO_OPEN_INPUT = 37;
private const int WELVIRIO_OPEN_OUTPUT = 36;

/// <summary>
/// media_type values: input and output share 0 for files and 2 for streams, and only input accepts
/// 1 for a URL.
/// </summary>
private const int WELVIRIO_OPEN_INPUT_FILE = 0;
private const int WELVIRIO_OPEN_INPUT_URL = 1;
private const int WELVIRIO_OPEN_INPUT_STREAM = 2;
private const int WELVIRIO_OPEN_OUTPUT_FILE = 0;
private const int WELVIRIO_OPEN_OUTPUT_STREAM = 2;

/// <summary>
/// Levels passed to WelvirioGlobal.ErrorHandler: WELVIRIO_INTERNAL_ERROR for unreachable switch
/// defaults, WELVIRIO_ERROR for bad input or I/O problems.
/// </summary>
private const int WELVIRIO_INTERNAL_ERROR = 0;
private const int WELVIRIO_ERROR = 2;

/// <summary>
/// Starting size of the token buffer; ReadSimpleString and ReadString enlarge it as needed and it
/// never shrinks.
/// </summary>
private const int BUFFER_SIZE = 256;

/// <summary>
/// Element type codes that pick the encoding in ReadTyped, WriteTyped and the array methods.
/// </summary>
private const int TYPE_OBJECT = 1;
private const int TYPE_STRING = 2;
private const int TYPE_INT = 3;
private const int TYPE_DOUBLE = 4;

/// <summary>
/// One-byte scratch into which ReadString reads the separator after a text string and then ignores
/// it; being static, it is shared by all instances.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal static byte []stat_buf = new byte[1];

/// <summary>
/// Separator written after every text token; only its first byte is written.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal static byte []space = Encoding.Default.GetBytes( " " );

[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal int open_mode;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal int save_format;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal int num_items;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal bool suppress_errors;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal bool compressed;
/// <summary>
/// Sticky failure flag set by reads and writes that hit an IOException or malformed data; nothing
/// in this class clears it, so callers check it after a batch of reads.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal bool error;
/// <summary>
/// When true, stCloseStream only flushes and leaves the streams open; stOpenStream sets it false
/// for caller-supplied streams.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal bool serialization;
/// <summary>
/// WriteObject subtracts an object's save_index from this to form the index it writes.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal int save_count;
/// <summary>
/// ReadObject casts this to WelvirioVector and indexes its array with the numbers it reads; slot 0
/// is never read, because 0 means null.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal WelvirioObject object_list;

/// <summary>
/// stOpenStream sets input_stream for plain input or gzip_input_stream for gzip input, and likewise
/// output_stream or gzip_output_stream; the text readers and writers use the plain stream when it
/// is set and the gzip one otherwise.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal Stream input_stream;
/// <summary>
/// Created only by stOpenDataStream and used only when save_format is binary.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal BinaryReader data_input_stream;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal GZipStream gzip_input_stream;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal BufferedStream output_stream;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal BinaryWriter data_output_stream;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal GZipStream gzip_output_stream;

/// <summary>
/// Holds the current token or string bytes; buffer_length mirrors its length and must be updated
/// with every replacement.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal byte []buffer;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal int buffer_length;

[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal string path;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal Encoding          charset;

/// <summary>
/// A byte consumed by stOpenStream while probing for gzip; ReadSimpleString returns it before
/// reading the stream again.
/// </summary>
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal byte first_byte;
[DebuggerBrowsable( DebuggerBrowsableState.Never )]
internal bool has_first_byte;

/// <summary>
/// Creates a text-format stream when s is null, otherwise reuses s and overwrites its stream
/// fields; returns null after reporting an error when the media cannot be opened. The switch uses
/// the open_mode argument, but a reused s keeps its own open_mode field, which stOpenDataStream
/// later reads. On output, the compressed argument alone decides whether gzip wraps the buffered
/// stream.
/// </summary>
[DebuggerHidden]
internal static WelvirioStream stOpenStream( WelvirioStream s, int open_mode, Object media,
                                        int media_type, bool compressed )
{
int i;
string media_string = null;
Uri media_url;

if( s == null )
 {
    s = new WelvirioStream();
    s.save_format = WELVIRIO_PROTO;
    s.num_items = 1;
    s.open_mode = open_mode;
    s.suppress_errors = false;
 }

switch( open_mode )
 {
    case WELVIRIO_OPEN_INPUT:
       Stream media_stream = null;

       // Backslashes become forward slashes for both file paths and URLs; stream media is not a
       // string, so it skips this cast.
       if( media_type != WELVIRIO_OPEN_INPUT_STREAM )
          media_string = ((string) media).Replace( '\\', '/' );

       // Pass 0 tries to read the media as gzip and pass 1 opens it as plain data. For file and
       // URL media, a failed gzip probe closes the stream and continues, so the media is opened
       // again from the start.
       for( i = 0; i < 2; ++i )
        {
            switch( media_type )
             {
                case WELVIRIO_OPEN_INPUT_URL:
                   try
                    {
                       media_url = new Uri( media_string );
                    }
                   catch( UriFormatException )
                    {
                       WelvirioGlobal.ErrorHandler( "Bad URL: " + media_string, WELVIRIO_ERROR, null );
                       return null;
                    }
                   media_stream = WelvirioUtil.OpenURLStream( media_url, "URL", media_string, true );
                   if( media_stream == null )
                      return null;
                   s.path = media_string;
                   break;
                case WELVIRIO_OPEN_INPUT_FILE:
                   try
                    {
                      media_stream = new FileStream( media_string, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );
                    }
                   catch( FileNotFoundException )
                    {
                       WelvirioGlobal.ErrorHandler( "Can't open <" + media_string + "> file for reading.", WELVIRIO_ERROR, null );
                       return null;
                    }
                   catch( System.Security.SecurityException )
                    {
                       WelvirioGlobal.ErrorHandler( "Security Exception opening <" + media_string + "> file.", WELVIRIO_ERROR, null );
                       return null;
                    }
                   s.path = WelvirioUtil.GetPath( media_string );
                   break;
                case WELVIRIO_OPEN_INPUT_STREAM:
                   s.serialization = false;
                   media_stream = (Stream) media;
                   if( media_stream == null )
                    {
                       WelvirioGlobal.ErrorHandler( "Null InputStream", WELVIRIO_ERROR, null );
                       return null;
                    }
                   // A caller stream cannot be reopened for a second pass: when
                   // WelvirioUtil.GetCompressFormat returns false, i is forced to 1, gzip is
                   // skipped, and the loop ends after this pass.
                   if( s.serialization || !WelvirioUtil.GetCompressFormat() )
                       i = 1;
                   break;
                default:
                   WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
                   break;
             }

            if( i == 0 )
             {
                bool exception = false;

                try
                 {
                    s.gzip_input_stream = new GZipStream( media_stream, CompressionMode.Decompress );
                 }
                catch( IOException )
                 {
                    s.gzip_input_stream = null;
                    exception = true;
                 }

                // Bad gzip data surfaces on the first read, not at construction, so one byte is
                // read as a test; it is kept in first_byte rather than lost.
                if( s.gzip_input_stream != null )
                 {
                    try
                     {
                        byte []test_buf = new byte[10];

                        if( s.gzip_input_stream.Read( test_buf, 0, 1 ) != 1 )
                           exception = true;
                        else
                         {
                           s.first_byte = test_buf[0];
                           s.has_first_byte = true;
                         }
                     }
                    catch( InvalidDataException )
                     {
                        exception = true;
                     }
                    catch( IOException )
                     {
                        exception = true;
                     }
                 }
                else
                    exception = true;

                // A caller stream cannot be reopened, so a failed probe is reported as an error
                // instead of falling back to plain reading.
                if( exception )
                 {
                    try
                     {
                       media_stream.Close();
                     }
                    catch( IOException )
                     { }

                    if( media_type != WELVIRIO_OPEN_INPUT_STREAM )
                        continue;

                    WelvirioGlobal.ErrorHandler( "Corrupted gzip stream.", WELVIRIO_ERROR, null );
                    return null;
                 }

                // Leaving the loop here keeps input_stream unset, so all text reads go through
                // gzip_input_stream.
                s.compressed = true;
                break;
             }
            else
                s.compressed = false;

            // Plain input is reached on pass 1, or on pass 0 when gzip is skipped; the following
            // ++i then ends the loop.
            s.input_stream = new BufferedStream( media_stream );
        }
       break;

    case WELVIRIO_OPEN_OUTPUT:
       BufferedStream media_output_stream = null;
       FileStream f = null;

       switch( media_type )
        {
           case WELVIRIO_OPEN_OUTPUT_FILE:
              media_string = (string) media;
              try
               {
                  // FileMode.Create truncates an existing file.
                  f = new FileStream( media_string, FileMode.Create );
               }
              catch( IOException )
               {
                  WelvirioGlobal.ErrorHandler( "Can't open file <" + media_string + "> for writing.", WELVIRIO_ERROR, null );
                  return null;
               }
              media_output_stream = new BufferedStream( f );
              break;
           case WELVIRIO_OPEN_OUTPUT_STREAM:
              s.serialization = false;
              media_output_stream = new BufferedStream( (Stream) media );
              if( media_output_stream == null )
               {
                  WelvirioGlobal.ErrorHandler( "Null OutputStream.", WELVIRIO_ERROR, null );
                  return null;
               }
              if( s.serialization )
                  compressed = false;
             break;
           default:
              WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
              break;
        }

       // Output cannot be probed, so the caller's flag decides. With gzip, output_stream stays
       // null and writes go through gzip_output_stream, which wraps the buffered stream.
       if( compressed )
        {
           try
            {
               s.gzip_output_stream = new GZipStream( media_output_stream, CompressionMode.Compress );
            }
           catch( IOException )
           // Unable to write to this stream.
            {
                if( media_type != WELVIRIO_OPEN_OUTPUT_STREAM )
                    WelvirioGlobal.ErrorHandler( "Can't write file <" + (string) media + ">.", WELVIRIO_ERROR, null );
                else
                    WelvirioGlobal.ErrorHandler( "Can't write stream.", WELVIRIO_ERROR, null );
                try
                 {
                     media_output_stream.Close();
                 }
                catch( IOException )
                 { }
                return null;
            }

           s.compressed = true;
        }
       else
        {
           s.compressed = false;
           s.output_stream = media_output_stream;
        }

       break;

    default:
       WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
       break;
 }

// A fresh 256-byte buffer is allocated on every open, replacing any buffer a reused s had.
s.buffer = new byte[BUFFER_SIZE];
s.buffer_length = BUFFER_SIZE;

return s;
}

/// <summary>
/// Must follow stOpenStream. Wraps the plain stream if one was set, else the gzip stream, in a
/// BinaryReader or BinaryWriter for the binary format; it switches on the open_mode field, not on
/// which streams exist.
/// </summary>
[DebuggerHidden]
internal void stOpenDataStream()
{
  switch( open_mode )
   {
    case WELVIRIO_OPEN_INPUT:
      if( input_stream != null )
          data_input_stream = new BinaryReader( input_stream );
      else
          data_input_stream = new BinaryReader( gzip_input_stream );
      break;

    case WELVIRIO_OPEN_OUTPUT:
      if( output_stream != null )
          data_output_stream = new BinaryWriter( output_stream );
      else
          data_output_stream = new BinaryWriter( gzip_output_stream );
      break;

    default:
      WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
      break;
   }
}

/// <summary>
/// With serialization set, only flushes, leaving the streams open for their owner; otherwise closes
/// them. In the binary format, closing the BinaryReader or BinaryWriter also closes the stream it
/// wraps, so the inner streams are not closed separately. Returns false only when an IOException
/// occurs.
/// </summary>
[DebuggerHidden]
internal bool stCloseStream()
{
try
 {
   if( serialization )
    {
      if( save_format == WELVIRIO_BINARY )
       {
         if( data_output_stream != null )
           data_output_stream.Flush();
       }
      else
       {
         if( output_stream != null )
           output_stream.Flush();
       }

      // A gzip stream is not expected here; it is reported but still flushed so that its pending
      // data is pushed out.
      if( gzip_output_stream != null )
       {
         WelvirioGlobal.ErrorHandler( "Unexpected compressed stream in serialization", WELVIRIO_ERROR, null );
         gzip_output_stream.Flush();
       }
      return true;
    }

   if( save_format == WELVIRIO_BINARY )
    {
       if( data_input_stream != null )
          data_input_stream.Close();
       if( data_output_stream != null )
          data_output_stream.Close();
    }
   else
    {
       if( input_stream != null )
          input_stream.Close();
       if( gzip_input_stream != null )
          gzip_input_stream.Close();
       if( output_stream != null )
          output_stream.Close();
       if( gzip_output_stream != null )
          gzip_output_stream.Close();
    }
 }
catch( IOException )
 {
    return false;
 }

return true;
}

/// <summary>
/// Reports through ErrorHandler unless suppress_errors is set, but always sets the error flag, so
/// suppressed errors remain detectable.
/// </summary>
[DebuggerHidden]
internal void stGiveStreamError( string string_cs )
{
if( !suppress_errors )
    WelvirioGlobal.ErrorHandler( string_cs, WELVIRIO_ERROR, null );
error = true;
}

/// <summary>
/// Binary format reads an 8-byte double. Text format parses the next whitespace-delimited token by
/// hand rather than with double.Parse. An IOException, including EndOfStreamException at the end of
/// data, sets error and yields 0.0.
/// </summary>
[DebuggerHidden]
internal double ReadDouble()
{
int i, index;
double value;
double exponent, factor, dd;
bool is_fraction;
double value_d;

if( save_format == WELVIRIO_BINARY ) 
 {
   try
    {
      value_d = data_input_stream.ReadDouble();
    }
   catch( IOException )
    {
      error = true;
      value_d = 0.0;
    }
 }
else
 {
   // index is the token length; an empty token, as at the end of data, reads as 0.0 without
   // setting error.
   index = ReadSimpleString();

   if( index == 0 )
       return 0.0;
   if( index == 1 && buffer[0] == '0' )
       return 0.0;

   int stop;

   int d;
   int ind;

   int digit;

   int sign;

   int exponentind;

   int start = 0;

   switch( buffer[0] )
    {
       case (byte) '+':
         start = 1;
         sign = 1;
         break;
       case (byte) '-':
         start = 1;
         sign = -1;
         break;
       // The exact token NaN yields 0.0 with a console warning; any other token starting with N
       // fails in the digit loop below, since N is not an accepted character there.
       case (byte) 'N':
         if( index == 3 && buffer[1] == 'a' && buffer[2] == 'N' )
          {
             Console.WriteLine( "Warning: NaN value." );
             return 0.0;
          }
         start = 0;
         sign = 1;
         break;
       default:
         start = 0;
         sign = 1;
         break;
    }

   // In the loop, value collects the integer digits; after the point, exponent collects the
   // fraction digits while factor grows by ten per digit, so exponent / factor is the fraction.
   // Example: -12.5e2 gives sign -1, value 12, exponent 5 and factor 10, so value_d is -12.5
   // before scaling.
   exponentind = -1;

   value = 0.0;
   exponent = 0.0;
   factor = 1.0;
   is_fraction = true;

   for( ind = start; ind < index; ++ind )
    {
       switch( buffer[ind] )
        {
          case (byte) '0':
          case (byte) '1':
          case (byte) '2':
          case (byte) '3':
          case (byte) '4':
          case (byte) '5':
          case (byte) '6':
          case (byte) '7':
          case (byte) '8':
          case (byte) '9':
            d = buffer[ind] - (byte) '0';
            if( is_fraction )
             {
                value = value * 10.0 + (double) d;
             }
            else
             {
                exponent = exponent * 10.0 + (double) d;
                factor *= 10.0;
             }
            break;

          case (byte) '.':
            is_fraction = false;
            break;

         case (byte) 'E':
         case (byte) 'e':
            // Setting ind to index ends the mantissa loop; the exponent is parsed afterwards,
            // starting from the character after exponentind.
            exponentind = ind;
            ind = index;
            break;

         default:
            error = true;
            return 0d;
        }
    }

   value_d = ( value + exponent / factor ) * sign;

   if( exponentind != -1 )
    {
      ind = exponentind + 1;

      switch( buffer[ind] )
       {
          case (byte) '+':
            ind++;
            sign = 1;
            break;

         case (byte) '-':
            ind++;
            sign = -1;
            break;

         default:
            sign = 1;
            break;
       }
      stop = 0;

      for( i = ind; i < index; ++i )
       {
         // A result of -1 is treated as a non-digit and fails the whole token.
         digit = WelvirioCS.GetIntegerValue( (char) buffer[i], 10 );

         if( digit != -1 )
             stop = stop * 10 + digit;
         else
          {
             error = true;
             return 0.0;
          }
       }
      stop *= sign;
    }
   else
      stop = 0;

   // The exponent is applied by repeated multiplication or division by ten: for -12.5e2, stop is
   // 2, dd becomes 100 and the result is -1250.
   if( stop != 0 )
    {
      dd = 1.0;
      if( stop > 0 )
       {
         for( i = 0; i < stop; ++i )
             dd *= 10.0;
       }
      else
       {
         for( i = 0; i < -stop; ++i )
             dd /= 10.0;
       }
      value_d *= dd;
    }

   return value_d;
 }

return value_d;
}

/// <summary>
/// Binary reads one raw byte. Text reads a hex token through ReadInt, and the cast keeps its low
/// eight bits, so ff gives 255.
/// </summary>
[DebuggerHidden]
internal byte ReadByte()
{
byte value;

if( save_format == WELVIRIO_BINARY )
 {
   try
    {
      value = data_input_stream.ReadByte();
    }
   catch( IOException )
    {
      error = true;
      value = (byte) 0;
    }
 }
else
    return (byte) ReadInt();

return value;
}

/// <summary>
/// Binary reads a 4-byte little-endian Int32. Text parses a hex token with an optional sign, so -1a
/// gives -26, and a non-hex character sets error and returns 0. WriteInt writes negatives as
/// two's-complement hex, such as ffffffff for -1; accumulating those eight digits wraps back to -1
/// under default unchecked arithmetic.
/// </summary>
[DebuggerHidden]
internal int ReadInt()
{
int ind, stop, start;
int d, value, sign;

if( save_format == WELVIRIO_BINARY )
 {
   try
    {
      value = data_input_stream.ReadInt32();
    }
   catch( IOException )
    {
      error = true;
      value = 0;
    }
 }
else
 {
   int index = ReadSimpleString();

   if( index == 0 )
       return 0;

   switch( buffer[0] )
    {
       case (byte) '+':
         start = 1;
         sign = 1;
         break;
       case (byte) '-':
         start = 1;
         sign = -1;
         break;
       default:
         start = 0;
         sign = 1;
         break;
    }

   stop = 0;

   for( ind = start; ind < index; ++ind )
    {
      d = WelvirioCS.GetIntegerValue( (char) buffer[ind], 16 );

      if( d != -1 )
          stop = stop * 16 + d;
      else
       {
         error = true;
         return 0;
       }
    }
   stop *= sign;
   return stop;
 }

return value;
}

/// <summary>
/// Reads a length, then that many bytes. Length 0 means null and -1 means the empty string,
/// matching WriteString; other negative lengths set error. The length is a byte count, so a
/// text-form body may contain spaces and newlines.
/// </summary>
[DebuggerHidden]
internal string ReadString( Encoding charset )
{
byte []newbuf;
int i, size;

size = ReadInt();
if( size == 0 )
    return null;
if( size == -1 )
    return "";
if( size < 0 )
 {
    error = true;
    return null;
 }

try
 {
    int read = 0;
    int n = 1;

    while( read < size && n > 0 )
     {
       // The buffer grows only when it is full, doubling but never beyond size: with 256 bytes and
       // size 600, reads fill 256, the buffer grows to 512, then to 600 for the last 88 bytes.
       if( read == buffer_length )
        {
          int new_buf_size = (int) Math.Min( (long) buffer_length * 2, (long) size );

          newbuf = new byte[new_buf_size];

          for( i = 0; i < buffer_length; ++i )
              newbuf[i] = buffer[i];
          buffer = newbuf;
          buffer_length = new_buf_size;
        }

       int chunk = Math.Min( size - read, buffer_length - read );

       if( save_format == WELVIRIO_BINARY )
          n = data_input_stream.Read( buffer, read, chunk );
       else if( input_stream != null )
          n = input_stream.Read( buffer, read, chunk );
       else
          n = gzip_input_stream.Read( buffer, read, chunk );
       // A read of 0 bytes means end of data and ends the loop; the check below then turns a short
       // string into an error.
       read += n;
     }

    if( read < size )
     {
       error = true;
       return null;
     }

    // In text form, WriteSimpleString puts one separator byte after the string; it is read and
    // discarded here to keep the next token aligned.
    if( save_format != WELVIRIO_BINARY )
     {
       if( input_stream != null )
          input_stream.Read( stat_buf, 0, 1 );
       else
          gzip_input_stream.Read( stat_buf, 0, 1 );
     }
 }
catch( IOException )
 {
    error = true;
    return null;
 }


// Binary strings are always UTF-8, matching WriteSimpleString. Text strings use the argument, then
// the charset field, then Encoding.Default, the same order the writer follows.
if( save_format == WELVIRIO_BINARY )
    charset = Encoding.UTF8;
else if( charset == null )
    charset = this.charset;

if( charset != null )
    return charset.GetString( buffer, 0, size );
else
    return Encoding.Default.GetString( buffer, 0, size );
}

/// <summary>
/// Reads one text token into buffer and returns its length. Leading spaces, CR, LF and NUL bytes
/// are skipped, then bytes are appended until the next such byte, which lands in buffer[count] but
/// is not counted. End of data stops either loop, so an exhausted stream returns 0. It reads only
/// input_stream or gzip_input_stream, so it serves the text format.
/// </summary>
[DebuggerHidden]
internal int ReadSimpleString()
{
int i;
int count = 0;
int n = 1;
// Seeding buffer[0] with NUL forces at least one pass of the skip loop, and the replayed
// first_byte from the gzip probe is taken before any stream read.
buffer[0] = 0;
try
 {
    while( n > 0 && ( buffer[0] == ' ' || buffer[0] == '\n' || buffer[0] == '\r' || buffer[0] == '\0' ) )
     {
        if( has_first_byte )
         {
           buffer[0] = first_byte;
           n = 1;
           has_first_byte = false;
         }
        else if( input_stream != null )
           n = input_stream.Read( buffer, 0, 1 );
        else
           n = gzip_input_stream.Read( buffer, 0, 1 );
     }

    while( n > 0 && !( buffer[count] == ' ' || buffer[count] == '\n' || buffer[count] == '\r' || buffer[count] == '\0' ) )
     {
        count++;
        // When count reaches the end of the buffer, the buffer doubles before the next byte is
        // read into buffer[count]; a 256-byte token therefore grows it to 512.
        if( count == buffer_length )
         {
           byte []newbuf = new byte[buffer_length * 2];
           for( i = 0; i < buffer_length; ++i )
               newbuf[i] = buffer[i];
           buffer = newbuf;
           buffer_length *= 2;
         }
        if( input_stream != null )
            n = input_stream.Read( buffer, count, 1 );
        else
            n = gzip_input_stream.Read( buffer, count, 1 );
     }
 }
catch( IOException )
 {
    error = true;
    return 0;
 }

return count;
}

/// <summary>
/// Reads an object reference written by WriteObject: 0 is null, and any other value is used
/// directly as an index into object_list's array. An index outside the array is reported through
/// stGiveStreamError and gives null; an empty slot is reported, but its null is still returned.
/// </summary>
[DebuggerHidden]
internal WelvirioObject ReadObject()
{
int i;

i = ReadInt();

if( i != 0 )
 {
    if( i < 0 || i >= ((WelvirioVector) object_list).array.Length )
     {
       stGiveStreamError( "Wrong object index: corrupt file?" );
       return null;
     }
    if( ((WelvirioVector) object_list).array[i] == null )
       WelvirioGlobal.ErrorHandler( "Wrong object sequence: corrupt file?", WELVIRIO_ERROR, null );
    return (WelvirioObject) ((WelvirioVector) object_list).array[i];
 }
else
    return null;
}

/// <summary>
/// Ints and doubles come back boxed through WelvirioUtil.NewIntegerValue and NewDoubleValue, the
/// counterparts of what WriteTyped unwraps; strings use the charset field.
/// </summary>
[DebuggerHidden]
internal Object ReadTyped( int type )
{
    switch( type )
     {
      case TYPE_OBJECT:
        return ReadObject();
      case TYPE_INT:
        return WelvirioUtil.NewIntegerValue( ReadInt() );
      case TYPE_DOUBLE:
        return WelvirioUtil.NewDoubleValue( ReadDouble() );
      case TYPE_STRING:
        return ReadString( charset );
      default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
        return null;
     }
}

/// <summary>
/// Fills the first size slots of array, creating it when null; a supplied array must have at least
/// size slots. An unknown type reports an internal error and returns the array unchanged.
/// </summary>
[DebuggerHidden]
internal object []ReadArray( object [] array, int size, int type )
{
   int i;

   if( array == null )
       array = new object[size];

   switch( type )
    {
     case TYPE_OBJECT:
       for( i = 0; i < size; ++i )
           array[i] = ReadObject();
       break;
     case TYPE_STRING:
       for( i = 0; i < size; ++i )
           array[i] = ReadString( charset );
       break;
     case TYPE_INT:
       for( i = 0; i < size; ++i )
           array[i] = WelvirioUtil.NewIntegerValue( ReadInt() );
       break;
     case TYPE_DOUBLE:
       for( i = 0; i < size; ++i )
           array[i] = WelvirioUtil.NewDoubleValue( ReadDouble() );
       break;
     default:
       WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
       break;
    }
   return array;
}

/// <summary>
/// Reads a size1 by size2 grid row by row into a jagged array, creating it when null. Unlike
/// ReadArray, ints and doubles are stored as plain values in int[][] and double[][], so a supplied
/// array must already be of the matching jagged type or the cast throws.
/// </summary>
[DebuggerHidden]
internal object ReadArray2( object array, int i, int j, int type )
{
   int ii, jj;
   int size1, size2;

   size1 = i;
   size2 = j;

   switch( type )
    {
     case TYPE_OBJECT:
       if( array == null )
        {
          array = new object[size1][];
          for( ii = 0; ii < size1; ++ii )
              ((object[][])array)[ii] = new object[size2];
        }

       for( ii = 0; ii < size1; ++ii )
          for( jj = 0; jj < size2; ++jj )
              ((object[][])array)[ii][jj] = ReadObject();
       break;
     case TYPE_STRING:
       if( array == null )
        {
          array = new string[size1][];
          for( ii = 0; ii < size1; ++ii )
              ((string[][])array)[ii] = new string[size2];
        }

       for( ii = 0; ii < size1; ++ii )
          for( jj = 0; jj < size2; ++jj )
              ((string[][])array)[ii][jj] = ReadString( charset );
       break;
     case TYPE_INT:
       if( array == null )
        {
          array = new int[size1][];
          for( ii = 0; ii < size1; ++ii )
              ((int[][])array)[ii] = new int[size2];
        }
       for( ii = 0; ii < size1; ++ii )
          for( jj = 0; jj < size2; ++jj )
              ((int[][])array)[ii][jj] = ReadInt();
       break;
     case TYPE_DOUBLE:
       if( array == null )
        {
          array = new double[size1][];
          for( ii = 0; ii < size1; ++ii )
              ((double[][])array)[ii] = new double[size2];
        }

       for( ii = 0; ii < size1; ++ii )
          for( jj = 0; jj < size2; ++jj )
              ((double[][])array)[ii][jj] = ReadDouble();
       break;
     default:
       WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
       break;
    }
return array;
}


/// <summary>
/// Mirror of ReadTyped: TYPE_INT and TYPE_DOUBLE expect WelvirioInteger and WelvirioDouble objects
/// and write their ivalue and dvalue.
/// </summary>
[DebuggerHidden]
internal void WriteTyped( Object object_cs, int type )
{
    switch( type )
     {
      case TYPE_OBJECT:
        WriteObject( (WelvirioObject) object_cs );
        return;
      case TYPE_INT:
        WriteInt( ((WelvirioInteger) object_cs).ivalue );
        return;
      case TYPE_DOUBLE:
        WriteDouble( ((WelvirioDouble) object_cs).dvalue );
        return;
      case TYPE_STRING:
        WriteString( (string) object_cs, null );
        return;
      default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
        return;
     }
}

/// <summary>
/// Writes one token. In binary form the bytes are UTF-8, or ASCII for numbers, preceded by an Int32
/// byte count. In text form numbers are written bare, strings get a hex byte count from WriteInt
/// first, and a single separator follows either way. Example: hi in text form becomes 2, space, hi,
/// space.
/// </summary>
[DebuggerHidden]
internal void WriteSimpleString( string string_cs, bool is_number, Encoding charset )
{
   int len = 0;
   byte[] bytes = null;

   if( save_format == WELVIRIO_BINARY )
    {
      if( !is_number )
         bytes = Encoding.UTF8.GetBytes( string_cs );
      else
         bytes = Encoding.ASCII.GetBytes( string_cs );

      len = bytes.Length;

      WriteInt( len );
      try
       {
        data_output_stream.Write( bytes, 0, len );
       }
      catch( IOException )
       {
         error = true;
       }
    }
   else
    {
      if( is_number )
       {
         // Numbers here are ASCII, so the character count equals the byte count.
         len = string_cs.Length;
         bytes = Encoding.ASCII.GetBytes( string_cs );
       }
      else
       {
         // The charset fallback mirrors ReadString: argument, then the charset field, then
         // Encoding.Default; if the reader chooses differently, non-ASCII text is decoded wrongly.
         if( charset == null )
             charset = this.charset;

         if( charset == null )
             bytes = Encoding.Default.GetBytes( string_cs );
         else
             bytes = charset.GetBytes( string_cs );

         len = bytes.Length;

         WriteInt( len );
       }

      try
       {
         if( output_stream != null )
             output_stream.Write( bytes, 0, len );
         else
             gzip_output_stream.Write( bytes, 0, len );

         if( output_stream != null )
             output_stream.Write( space, 0, 1 );
         else
             gzip_output_stream.Write( space, 0, 1 );
       }
      catch( IOException )
       {
         error = true;
       }
    }
}

/// <summary>
/// Binary writes a 4-byte Int32. Text writes lowercase hex with no prefix, so 255 becomes ff and -1
/// becomes ffffffff, which ReadInt reads back as -1.
/// </summary>
[DebuggerHidden]
internal void WriteInt( int value )
{
string int_string;

if( save_format == WELVIRIO_BINARY )
 {
   try
    {
      data_output_stream.Write( value );
    }
   catch( IOException )
    {
      error = true;
    }
 }
else
 {
    int_string = value.ToString( "x", System.Globalization.CultureInfo.InvariantCulture );
    WriteSimpleString( int_string, true, Encoding.ASCII );
 }
}

/// <summary>
/// Text writes the byte as hex, so 10 becomes a; ReadByte reads it back through ReadInt.
/// </summary>
[DebuggerHidden]
internal void WriteByte( byte value )
{
   string byte_string;

   if( save_format == WELVIRIO_BINARY )
    {
      try
       {
         data_output_stream.Write( value );
       }
      catch( IOException )
       {
         error = true;
       }
    }
   else
    {
      byte_string = ((int) value).ToString( "x", System.Globalization.CultureInfo.InvariantCulture );
      WriteSimpleString( byte_string, true, Encoding.ASCII );
    }
}

/// <summary>
/// Text form uses invariant-culture formatting, so the decimal point is always a period, as
/// ReadDouble requires, and a trailing .0 is dropped. Exponent output such as 1E+16 is accepted by
/// ReadDouble's E handling.
/// </summary>
[DebuggerHidden]
internal void WriteDouble( double value )
{
string double_string;

if( save_format == WELVIRIO_BINARY )
 {
   try
    {
      data_output_stream.Write( (double) value );
    }
   catch( IOException )
    {
      error = true;
    }
 }
else
 {
    double_string = value.ToString( System.Globalization.CultureInfo.InvariantCulture );
    if( double_string.EndsWith( ".0", StringComparison.Ordinal ) )
        double_string = double_string.Substring( 0, double_string.Length - 2 );
    WriteSimpleString( double_string, true, Encoding.ASCII );
 }
}

/// <summary>
/// null is written as length 0 and the empty string as -1, the markers ReadString maps back;
/// anything else goes through WriteSimpleString, which writes the byte count itself.
/// </summary>
[DebuggerHidden]
internal void WriteString( string string_cs, Encoding charset )
{
int size;

if( string_cs == null )
    size = 0;
else
 {
   size = string_cs.Length;
   if( size == 0 )
       size = -1;
 }

if( size == -1 || size == 0 )
 {
   WriteInt( size );
   return;
 }

WriteSimpleString( string_cs, false, charset );
}

/// <summary>
/// null is written as 0; an object is written as save_count minus its save_index, the number
/// ReadObject then uses as an index into object_list, so writer and reader must number objects
/// consistently.
/// </summary>
[DebuggerHidden]
internal void WriteObject( WelvirioObject object_cs )
{
int ind;

if( object_cs != null )
 {
    ind = object_cs.save_index;
    ind = save_count - ind;
 }
else
    ind = 0;

WriteInt( ind );
}

/// <summary>
/// Mirror of ReadArray: each element must be a WelvirioObject, string, WelvirioInteger or
/// WelvirioDouble according to type, and size must not exceed the array length.
/// </summary>
[DebuggerHidden]
internal void WriteArray( Object []array, int size, int type )
{
    int i;

    switch( type )
     {
      case TYPE_OBJECT:
        for( i = 0; i < size; ++i )
            WriteObject( (WelvirioObject) array[i] );
        return;
      case TYPE_STRING:
        for( i = 0; i < size; ++i )
            WriteString( (string) array[i], null );
        return;
      case TYPE_INT:
        for( i = 0; i < size; ++i )
            WriteInt( ((WelvirioInteger) array[i]).ivalue );
        return;
      case TYPE_DOUBLE:
        for( i = 0; i < size; ++i )
            WriteDouble( ((WelvirioDouble) array[i]).dvalue );
        return;
      default:
        WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
        return;
     }
}

/// <summary>
/// Mirror of ReadArray2: writes a size1 by size2 jagged array row by row, taking ints and doubles
/// as plain values rather than wrapped objects.
/// </summary>
[DebuggerHidden]
internal void WriteArray2( object array,
                           int i, int j, int type )
{
int ii, jj;
int size1, size2;

size1 = i;
size2 = j;

switch( type )
 {
  case TYPE_OBJECT:
    {
       object [][]arr = (object[][]) array;
       for( ii = 0; ii < size1; ++ii )
         for( jj = 0; jj < size2; ++jj )
            WriteObject( (WelvirioObject) arr[ii][jj] );
       break;
    }

  case TYPE_STRING:
    {
       string [][]arr = (string[][]) array;
       for( ii = 0; ii < size1; ++ii )
         for( jj = 0; jj < size2; ++jj )
             WriteString( arr[ii][jj], null );
       break;
    }

  case TYPE_INT:
    {
       int [][]ibt = (int[][]) array;
       for( ii = 0; ii < size1; ++ii )
         for( jj = 0; jj < size2; ++jj )
             WriteInt( ibt[ii][jj] );
       break;
    }

  case TYPE_DOUBLE:
    {
       double [][]dbt = (double[][]) array;
       for( ii = 0; ii < size1; ++ii )
         for( jj = 0; jj < size2; ++jj )
             WriteDouble( dbt[ii][jj] );
       break;
    }

  default:
    WelvirioGlobal.ErrorHandler( "Invalid default case.", WELVIRIO_INTERNAL_ERROR, null );
    return;
 }
}


} // WelvirioStream

} // namespace MiveMex
