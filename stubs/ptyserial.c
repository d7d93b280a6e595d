/* Preload library for Mono's SerialPort on a pseudo-terminal, such as the stand-in scale's.
 * Mono sets the DTR and RTS modem lines when it opens a port; a pty has no modem lines and its
 * ioctl fails with ENOTTY, so SerialPort.Open throws. Only there, this answers as a port whose
 * lines are all low. Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET ||
                                         request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        ret = 0;
    }
    return ret;
}
