/* Stand-in for wininet.dll's InternetGetConnectedState, for Mono on Linux: LAN when a network
   interface other than loopback is up, PROXY when http_proxy is set. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stdlib.h>

#define INTERNET_CONNECTION_LAN 0x02
#define INTERNET_CONNECTION_PROXY 0x04

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *interfaces, *item;
    const char *proxy = getenv("http_proxy");
    *flags = 0;
    if (getifaddrs(&interfaces) == 0)
    {
        for (item = interfaces; item != NULL; item = item->ifa_next)
            if ((item->ifa_flags & IFF_UP) && !(item->ifa_flags & IFF_LOOPBACK))
                *flags |= INTERNET_CONNECTION_LAN;
        freeifaddrs(interfaces);
    }
    if (proxy != NULL && proxy[0] != 0)
        *flags |= INTERNET_CONNECTION_PROXY;
    return *flags != 0;
}
