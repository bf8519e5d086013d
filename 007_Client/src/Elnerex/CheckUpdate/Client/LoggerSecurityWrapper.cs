/*
 * Declares cdecl imports from the native LoggerSecurity.dll for both halves of a
 * challenge-response exchange, plus helpers that return fixed names. On the client side the order
 * is: GetClientChallengeMessage, then send the challenge, then pass the server's reply to
 * ClientProcessServerResponse. The SizeConst values match the buffers CheckUpdateClient allocates:
 * 39 for messages and responses, 88 for the challenge. The StateLess variants use larger buffers
 * instead: 144, 160 and 104.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Elnerex.CheckUpdate.Client
{
    /// <summary>
    /// Keeps these static imports off the COM surface that the assembly exposes through
    /// CheckUpdateClient.
    /// </summary>
    [ComVisible(false)]
    public static class LoggerSecurityWrapper
    {
        //Server side API's for Logger
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void ServerProcessClientRequestStateLess([MarshalAs(UnmanagedType.LPArray, SizeConst = 88)] Byte[] clientChallenge, Byte[] obfclientChallResponse,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 144)]  Byte[] serverChallenge, [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage);
        /// <summary>
        /// Uses a private name and maps to the export ServerProcessClientRequest through
        /// EntryPoint. [In, Out] makes the marshaller copy native writes back into the
        /// serverChallenge array.
        /// </summary>
        [DllImport("LoggerSecurity.dll", EntryPoint = "ServerProcessClientRequest", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern void ServerProcessClientRequestNative([MarshalAs(UnmanagedType.LPArray, SizeConst = 88)] Byte[] clientChallenge, Byte[] obfclientChallResponse,
            [In, Out] Byte[] serverChallenge, [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage);
        /// <summary>
        /// The array reference itself is never replaced; the caller must size serverChallenge
        /// beforehand, because results land in that same array.
        /// </summary>
        public static void ServerProcessClientRequest([MarshalAs(UnmanagedType.LPArray, SizeConst = 88)] Byte[] clientChallenge, Byte[] obfclientChallResponse,
            ref Byte[] serverChallenge, [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage)
        {
            ServerProcessClientRequestNative(clientChallenge, obfclientChallResponse, serverChallenge, orignalMessage);
        }

        //Client side API's for Logger
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern bool AuthenticateClient([MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage,  [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)] Byte[] clientResponse);
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern bool AuthenticateClientStateLess([MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage, [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)] Byte[] clientResponse);
        /// <summary>
        /// With no SizeConst, the array is passed at whatever length the caller chose;
        /// CheckUpdateClient supplies 88 bytes. An LPStr StringBuilder gets a native buffer of its
        /// capacity, and the ANSI text is copied back afterwards.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void GetClientChallengeMessage([MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage,Byte[] encryptedMessage);
        /// <summary>
        /// Without MarshalAs on the return, bool is read as a 4-byte Win32 BOOL. CheckUpdateClient
        /// treats false as no update.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern bool ClientProcessServerResponse([MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)] Byte[] serverResponseMessage, [MarshalAs(UnmanagedType.LPArray, SizeConst = 88)] Byte[] serverChallengeMessage,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)] Byte[] clientResponseMessage);
        /// <summary>
        /// Same shape as ClientProcessServerResponse, but with a 160-byte server challenge and a
        /// 104-byte client response.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern bool ClientProcessServerResponseStateLess([MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 39)] Byte[] serverResponseMessage, [MarshalAs(UnmanagedType.LPArray, SizeConst = 160)] Byte[] serverChallengeMessage,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 104)] Byte[] clientResponseMessage);

        //Common API's 
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void GetServerResponseNodeName([MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName);
        /// <summary>
        /// Each name comes back as ANSI text in the StringBuilder, so its capacity must be large
        /// enough before the call.
        /// </summary>
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void GetServerMessageNodeName([MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName);
        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void GetFileNameHdr([MarshalAs(UnmanagedType.LPStr)] StringBuilder fileNameHdr);
    }
}
