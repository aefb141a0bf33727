/*
 * Stand-in for the modem lines of a real serial port, for running the program against the
 * controller simulator over a socat pseudo-terminal (COM1). Mono's SerialPort.Open sets DTR and
 * RTS by ioctl (libMonoPosixHelper: set_signal, get_signals), and a custom baud rate goes through
 * TIOCGSERIAL/TIOCSSERIAL; a pty refuses all of these with ENOTTY, and Open then throws.
 *
 * Loaded with LD_PRELOAD=libserialstub.so, this wraps ioctl: every request goes to the real ioctl
 * first (dlsym RTLD_NEXT). Only when a modem-line request (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC)
 * or TIOCGSERIAL/TIOCSSERIAL fails with ENOTTY or EINVAL is it answered with success here:
 * DTR/RTS are kept as set, CTS, DSR and CD read as present, TIOCGSERIAL gives a zeroed struct.
 * Everything else, and every request on a real serial port, is passed through unchanged.
 *
 * Build: gcc -shared -fPIC -o libserialstub.so serialstub.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

typedef int (*ioctl_fn)(int, unsigned long, ...);

/* DTR and RTS as last set through this stand-in */
static int leitungen = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn echt_ioctl = NULL;
    va_list ap;
    void *arg;
    int ergebnis;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (echt_ioctl == NULL)
        echt_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");

    ergebnis = echt_ioctl(fd, request, arg);
    if (ergebnis != -1 || (errno != ENOTTY && errno != EINVAL))
        return ergebnis;

    switch (request)
    {
    case TIOCMGET:
        *(int *)arg = leitungen | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        break;
    case TIOCMSET:
        leitungen = *(int *)arg & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIS:
        leitungen |= *(int *)arg & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIC:
        leitungen &= ~*(int *)arg;
        break;
    case TIOCGSERIAL:
        memset(arg, 0, sizeof(struct serial_struct));
        break;
    case TIOCSSERIAL:
        break;
    default:
        return ergebnis;
    }
    errno = 0;
    return 0;
}
