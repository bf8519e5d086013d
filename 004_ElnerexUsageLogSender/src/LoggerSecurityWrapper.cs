/*
 * Declares P/Invoke bindings into LoggerSecurity.dll for a challenge-response handshake between
 * client and server, plus lookups of the XML node names and HTTP header name that carry its
 * messages. Every import uses cdecl with exact entry-point names, and text goes through
 * caller-sized StringBuilder buffers marshalled as ANSI strings. Byte buffers are allocated by the
 * caller and must be as long as the native side reads or writes. The sender gets a challenge,
 * posts it, parses the reply, then verifies it with ClientProcessServerResponse.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Elnerex.UsageLog.Sender
{
    /// <summary>
    /// The DLL is loaded on the first call to any import, so a missing library shows up as a
    /// DllNotFoundException at that call rather than at startup.
    /// </summary>
    public static class LoggerSecurityWrapper
    {
        #region Server External Functions

        /// <summary>
        /// The explicit LPStr marshalling overrides the declared Unicode character set, so the
        /// message is exchanged as a single-byte string.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode, ExactSpelling = true,
            EntryPoint = "ServerProcessClientRequestStateLess")]
        public static extern void ServerProcessClientRequestStateLess(      // S: client request handler
                                                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)]
                                                     byte[] clientChallenge,              // in: encoded client challenge msg
                                                    byte[] obfclientChallResponse,      // out: encoded client response to server challenge
                                                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 144)]
                                                     byte[] serverChallenge,             // out: encoded server challenge
                                                    [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage);

        /// <summary>
        /// Here the server challenge buffer is marked In, Out and has no fixed size, unlike the
        /// stateless import, so its length is left to the caller.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode, ExactSpelling = true,
            EntryPoint = "ServerProcessClientRequest")]
        private static extern void ServerProcessClientRequestNative(         // S: client request handler
                                            [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)]
                                             byte[] clientChallenge,      // in: encoded client challenge msg
                                            byte[] obfclientChallResponse,      // out: encoded client response to server challenge
                                            [In, Out] byte[] serverChallenge,     // out: encoded server challenge
                                            [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage);

        /// <summary>
        /// The reference passed in is never replaced; the native code fills the existing array,
        /// which the caller sees through the same object after the call.
        /// </summary>
        public static void ServerProcessClientRequest(byte[] clientChallenge, byte[] obfclientChallResponse,
                                            ref byte[] serverChallenge, StringBuilder orignalMessage)
        {
            ServerProcessClientRequestNative(clientChallenge, obfclientChallResponse, serverChallenge, orignalMessage);
        }

        /// <summary>
        /// The client response must be a 39-byte array, and the result says whether the native
        /// check accepted it against the original message.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode, ExactSpelling = true,
            EntryPoint = "AuthenticateClient")]
        public static extern bool AuthenticateClient(       // s
                                [MarshalAs(UnmanagedType.LPStr)]  StringBuilder orignalMessage, // in:  null terminated msg 
                                 [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)]  byte[] clientResponse     // in:  encoded
                                );

          /// <summary>
          /// This variant reads an 88-byte client response instead of 39 bytes.
          /// </summary>
          [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode, ExactSpelling = true,
            EntryPoint = "AuthenticateClientStateLess")]
        public static extern bool AuthenticateClientStateLess(       // s
                                [MarshalAs(UnmanagedType.LPStr)]  StringBuilder orignalMessage, // in:  null terminated msg 
                                [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)]
                                 byte[] clientResponse     // in:  encoded
                                );

          /// <summary>
          /// Sender passes a builder of capacity 39 and an 88-byte array, then writes that array as
          /// the body of its first POST. The builder keeps the plain message for the later
          /// ClientProcessServerResponse call, so it must not be changed in between.
          /// </summary>
          [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
              CharSet = CharSet.Unicode, ExactSpelling = true,
              EntryPoint = "GetClientChallengeMessage")]
          public static extern void GetClientChallengeMessage(      // c
                                    [MarshalAs(UnmanagedType.LPStr)]StringBuilder orignalMessage,   // out: encoded client challenge message
                                    byte[] encryptedMessage
                            );

        #endregion

        #region Client External Functions

        /// <summary>
        /// Sender calls this with a 39-byte server response and an 88-byte server challenge parsed
        /// from the reply XML, plus an empty 39-byte buffer. On true it writes that buffer ahead of
        /// the compressed log in the upload request. On false the upload is not attempted.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
           CharSet = CharSet.Unicode, ExactSpelling = true,
           EntryPoint = "ClientProcessServerResponse")]
        public static extern bool ClientProcessServerResponse(        // continue on c or get response
                                       [MarshalAs(UnmanagedType.LPStr)]  StringBuilder orignalMessage,     // in:  null terminated msg 
                                       [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)]  
                                        byte[] serverResponseMessage,       // out: encoded server response to client challenge
                                        [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)]  
                                        byte[] serverChallengeMessage,
                                        [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)]
                                        byte[] clientResponseMessage   // out: encoded client response to server challenge
                                    );
        
        /// <summary>
        /// Same exchange as the stateful import but with larger buffers of 160 and 104 bytes for
        /// the server challenge and client response.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
           CharSet = CharSet.Unicode, ExactSpelling = true,
           EntryPoint = "ClientProcessServerResponseStateLess")]
        public static extern bool ClientProcessServerResponseStateLess(     // continue on c or get response
                                    [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage,     // in:  null terminated msg 
                                    [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)]  
                                        byte[] serverResponseMessage,       // out: encoded server response to client challenge
                                     [MarshalAs(UnmanagedType.LPArray, SizeConst = 160)]  
                                       byte[] serverChallengeMessage,
                                     [MarshalAs(UnmanagedType.LPArray, SizeConst = 104)]
                                     byte[] clientResponseMessage
                                    );

         #endregion

        #region External Functions for stateless operation.

        /// <summary>
        /// Fills the builder with the name Sender uses as an XPath under the document element to
        /// find the server response node. Sender allocates 50 characters, so the name must fit
        /// within that.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Ansi, ExactSpelling = true,
            EntryPoint = "GetServerResponseNodeName")]
        public static extern void GetServerResponseNodeName(     //c 
                                     [MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName  // in
                                        );

        /// <summary>
        /// Supplies the node name for the server challenge, looked up the same way and decoded into
        /// an 88-byte array.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
           CharSet = CharSet.Ansi, ExactSpelling = true,
           EntryPoint = "GetServerMessageNodeName")]
        public static extern void GetServerMessageNodeName(     //c 
                                     [MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName  // in
                                        );

        /// <summary>
        /// Supplies the HTTP header name under which Sender sends the log's base name with a ".zip"
        /// extension.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl,
           CharSet = CharSet.Ansi, ExactSpelling = true,
           EntryPoint = "GetFileNameHdr")]
        public static extern void GetFileNameHdr(     //c 
                                     [MarshalAs(UnmanagedType.LPStr)] StringBuilder fileNameHdr  // in
                                        );
        #endregion
    }
}
