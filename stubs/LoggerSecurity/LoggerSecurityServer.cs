// Stands in for the server half of LoggerSecurity.dll as the usage-log and update-check servers use it:
// the declarations of the stand-in library's server functions (LoggerSecurity.cpp), linked into
// stubs/UsageLogServer and stubs/CheckUpdateService.
using System.Runtime.InteropServices;
using System.Text;

namespace Elnerex.Stubs.LoggerSecurity
{
    internal static class LoggerSecurityServer
    {
        public const int MessageSize = 39;
        public const int EncodedMessageSize = 88;

        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private static extern void ServerProcessClientRequest(byte[] clientChallenge, byte[] serverResponse, byte[] serverChallenge,
                                                              [MarshalAs(UnmanagedType.LPStr)] StringBuilder orignalMessage);

        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private static extern bool AuthenticateClient([MarshalAs(UnmanagedType.LPStr)] string orignalMessage, byte[] clientResponse);

        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private static extern void GetServerResponseNodeName([MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName);

        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private static extern void GetServerMessageNodeName([MarshalAs(UnmanagedType.LPStr)] StringBuilder nodeName);

        [DllImport("LoggerSecurity.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        private static extern void GetFileNameHdr([MarshalAs(UnmanagedType.LPStr)] StringBuilder fileNameHdr);

        /// <summary>Answers a client challenge; returns the client's original message.</summary>
        public static string ProcessClientChallenge(byte[] clientChallenge, out byte[] serverResponse, out byte[] serverChallenge)
        {
            byte[] challenge = new byte[EncodedMessageSize];
            System.Array.Copy(clientChallenge, challenge, System.Math.Min(clientChallenge.Length, EncodedMessageSize));
            serverResponse = new byte[MessageSize];
            serverChallenge = new byte[EncodedMessageSize];
            StringBuilder originalMessage = new StringBuilder(MessageSize);
            ServerProcessClientRequest(challenge, serverResponse, serverChallenge, originalMessage);
            return originalMessage.ToString();
        }

        /// <summary>True when the response answers the challenge issued for this original message.</summary>
        public static bool Authenticate(string originalMessage, byte[] clientResponse)
        {
            if (originalMessage == null || clientResponse == null || clientResponse.Length < MessageSize)
            {
                return false;
            }
            return AuthenticateClient(originalMessage, clientResponse);
        }

        public static string ResponseNodeName { get { return Read(GetServerResponseNodeName); } }
        public static string MessageNodeName { get { return Read(GetServerMessageNodeName); } }
        public static string FileNameHeader { get { return Read(GetFileNameHdr); } }

        private static string Read(System.Action<StringBuilder> get)
        {
            StringBuilder text = new StringBuilder(50);
            get(text);
            return text.ToString();
        }
    }
}
