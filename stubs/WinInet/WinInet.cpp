// Stands in for wininet.dll's InternetGetConnectedState, which 003's SystemStatus.IsConnected
// imports: built on this machine as libwininet.so (see WinInet.targets). Reports a connection
// when a network interface other than loopback is up.
#include <ifaddrs.h>
#include <net/if.h>

extern "C" int InternetGetConnectedState(int *lpSFlags, int dwReserved)
{
    const int lan = 2, offline = 32;
    int connected = 0;
    struct ifaddrs *list = 0;
    if (getifaddrs(&list) == 0)
    {
        for (struct ifaddrs *a = list; a; a = a->ifa_next)
        {
            if ((a->ifa_flags & IFF_UP) && (a->ifa_flags & IFF_RUNNING) && !(a->ifa_flags & IFF_LOOPBACK)) connected = 1;
        }
        freeifaddrs(list);
    }
    if (lpSFlags) *lpSFlags = connected ? lan : offline;
    return connected;
}
