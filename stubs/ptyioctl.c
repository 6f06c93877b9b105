/* Stand-in glue, not device code: LD_PRELOAD library that lets Mono's SerialPort open the
 * pseudo-terminals of stubs/dispositivos_serie.py. A pty refuses the modem-line and custom-baud
 * ioctls a USB serial port accepts (DTR/RTS, and the divisor for the receivers' 300000 baud);
 * here those calls succeed when the real one fails with ENOTTY or EINVAL. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>
#include <termios.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, request, arg);
    if (r == 0 || (errno != ENOTTY && errno != EINVAL))
        return r;
    switch (request) {
    case TIOCMGET:
        *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    case TIOCGSERIAL:
        memset(arg, 0, sizeof(struct serial_struct));
        ((struct serial_struct *)arg)->baud_base = 24000000;
        return 0;
    case TIOCMBIS:
    case TIOCMBIC:
    case TIOCMSET:
    case TIOCSSERIAL:
        return 0;
    }
    return r;
}
