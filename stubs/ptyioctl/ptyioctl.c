/*
 * Stand-in for the modem lines that a pseudo-terminal does not have (not a driver): preloaded with
 * LD_PRELOAD, it lets Mono's SerialPort open one end of a socat pty pair. Where the real ioctl fails
 * with ENOTTY, TIOCMGET reports no modem lines and TIOCMSET / TIOCMBIS / TIOCMBIC are accepted.
 * Every other call, and every call that succeeds, is left as it is.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY)
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
            return 0;
        }
        if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
            return 0;
    }
    return result;
}
