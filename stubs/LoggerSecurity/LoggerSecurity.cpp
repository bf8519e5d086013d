// Stands in for LoggerSecurity.dll, the maker's native handshake library that 004 (usage log
// sender) and 007 (update check client) import, and that the usage-log and update-check servers
// use on their side. Built on this machine as libLoggerSecurity.so (see LoggerSecurity.targets).
// A challenge/response with a shared key: each side sends a random message, encoded, and proves
// it knows the key by answering with a keyed digest of the other side's message. The node and
// header names below are this replacement's own.
#include <cstdint>
#include <cstdio>
#include <cstring>

namespace
{
const int MessageSize = 39;   // response bytes, and the original message buffer with its NUL
const int NonceLength = 38;   // printable characters of an original message
const int EncodedSize = 88;   // encoded challenge
const int PendingCount = 64;
const char Key[] = "usage-log-stand-in-key";

uint64_t Mix(uint64_t x)
{
    x += 0x9E3779B97F4A7C15ULL;
    x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9ULL;
    x = (x ^ (x >> 27)) * 0x94D049BB133111EBULL;
    return x ^ (x >> 31);
}

// Keyed digest of a label and a text, count bytes long.
void Digest(char label, const char *text, unsigned char *out, int count)
{
    uint64_t s = 0;
    for (const char *p = Key; *p; ++p) s = Mix(s ^ (unsigned char)*p);
    s = Mix(s ^ (unsigned char)label);
    for (const char *p = text; *p; ++p) s = Mix(s ^ (unsigned char)*p);
    for (int i = 0; i < count; ++i) { s = Mix(s + i); out[i] = (unsigned char)s; }
}

void Encode(const char *message, unsigned char *out)
{
    unsigned char pad[EncodedSize];
    Digest('E', "", pad, EncodedSize);
    size_t length = strlen(message);
    for (int i = 0; i < EncodedSize; ++i) out[i] = (unsigned char)((i < (int)length ? message[i] : 0) ^ pad[i]);
}

void Decode(const unsigned char *in, char *message)
{
    unsigned char pad[EncodedSize];
    Digest('E', "", pad, EncodedSize);
    for (int i = 0; i < NonceLength; ++i) message[i] = (char)(in[i] ^ pad[i]);
    message[NonceLength] = 0;
}

void NewMessage(char *out)
{
    unsigned char random[NonceLength];
    FILE *f = fopen("/dev/urandom", "rb");
    size_t got = f ? fread(random, 1, NonceLength, f) : 0;
    if (f) fclose(f);
    for (int i = 0; i < NonceLength; ++i) out[i] = (char)(0x21 + (i < (int)got ? random[i] : i * 7) % 94);
    out[NonceLength] = 0;
}

// Server side state of the stateful handshake: the server message sent for each client message.
struct Pending { char client[MessageSize]; char server[MessageSize]; bool used; };
Pending pending[PendingCount];
int nextPending = 0;
}

extern "C"
{
// Client: a new original message and its encoded challenge.
void GetClientChallengeMessage(char *orignalMessage, unsigned char *encryptedMessage)
{
    NewMessage(orignalMessage);
    Encode(orignalMessage, encryptedMessage);
}

// Client: checks the server's answer to our message, then answers the server's challenge.
int ClientProcessServerResponse(const char *orignalMessage, const unsigned char *serverResponseMessage,
                                const unsigned char *serverChallengeMessage, unsigned char *clientResponseMessage)
{
    unsigned char expected[MessageSize];
    Digest('S', orignalMessage, expected, MessageSize);
    if (memcmp(expected, serverResponseMessage, MessageSize) != 0) return 0;
    char serverMessage[MessageSize];
    Decode(serverChallengeMessage, serverMessage);
    Digest('C', serverMessage, clientResponseMessage, MessageSize);
    return 1;
}

// Server: answers the client's challenge and issues its own; gives back the client's message.
void ServerProcessClientRequest(const unsigned char *clientChallenge, unsigned char *serverResponse,
                                unsigned char *serverChallenge, char *orignalMessage)
{
    Decode(clientChallenge, orignalMessage);
    Digest('S', orignalMessage, serverResponse, MessageSize);
    Pending &p = pending[nextPending++ % PendingCount];
    strcpy(p.client, orignalMessage);
    NewMessage(p.server);
    p.used = true;
    Encode(p.server, serverChallenge);
}

// Server: true when the response answers the challenge issued for this client message.
int AuthenticateClient(const char *orignalMessage, const unsigned char *clientResponse)
{
    for (int i = 0; i < PendingCount; ++i)
    {
        Pending &p = pending[i];
        if (!p.used || strcmp(p.client, orignalMessage) != 0) continue;
        p.used = false;
        unsigned char expected[MessageSize];
        Digest('C', p.server, expected, MessageSize);
        return memcmp(expected, clientResponse, MessageSize) == 0;
    }
    return 0;
}

void GetServerResponseNodeName(char *nodeName) { strcpy(nodeName, "Answer"); }
void GetServerMessageNodeName(char *nodeName) { strcpy(nodeName, "Challenge"); }
void GetFileNameHdr(char *fileNameHdr) { strcpy(fileNameHdr, "X-Log-File"); }
}
