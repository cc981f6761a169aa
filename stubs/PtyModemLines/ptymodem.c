/*
 * Stand-in for the modem-control lines (DTR, RTS, CTS...) that a Linux pseudo-terminal does not
 * have, so that a socat pseudo-terminal pair can play an RS-232 cable in the tests. Mono 6.8's
 * SerialPort sets DTR/RTS on every open; on a pseudo-terminal the kernel (5.13 and later) answers
 * TIOCMGET/TIOCMSET with ENOTTY and the open fails (mono/mono#21203, fixed only in later Mono).
 * Preloaded into the test host (LD_PRELOAD), this ioctl answers those requests as "no lines set"
 * where the kernel has no lines; every other call goes to the real ioctl unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
