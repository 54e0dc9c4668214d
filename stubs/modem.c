/*
 * Shim for running the library's serial link on a pseudo-terminal under Mono (not part of the
 * library). Mono 6.8 fails to open a pseudo-terminal as a serial port, because the modem-line
 * ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) get ENOTTY there. Loaded with LD_PRELOAD, this
 * answers them on a terminal as a cable without those lines would: no line is up, and setting
 * one does nothing. Every other call passes through.
 *
 *     gcc -shared -fPIC -o stubs/modem.so stubs/modem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY && isatty(fd)) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
        errno = ENOTTY;
    }
    return rc;
}
