/*
 * Stand-in for a serial cable's modem lines: Mono's SerialPort sets and reads DTR/RTS/CTS..., which a
 * pseudo-terminal (the socat pair that stands in for the counter's cable) refuses. Preloaded with
 * LD_PRELOAD, this makes those requests succeed on a pty and leaves every other ioctl as it is.
 * It also gives a read pending on a port the Windows behaviour when another thread closes the port:
 * Mono waits for a serial read with one endless poll, which on Linux never wakes for a close, so
 * that wait is made in short slices that each look at the port's descriptor afresh.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <unistd.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, ...) = 0;
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    int r = real(fd, req, arg);
    if (r == -1 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC))
    {
        if (req == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return r;
}

int poll(struct pollfd *fds, nfds_t nfds, int timeout)
{
    static int (*real)(struct pollfd *, nfds_t, int) = 0;
    if (!real)
        real = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
    if (nfds != 1 || timeout >= 0 || fds[0].events != POLLIN || !isatty(fds[0].fd))
        return real(fds, nfds, timeout);
    int r;
    /* A closed descriptor gives POLLNVAL (the read then ends), a reused one is the newly opened port. */
    while ((r = real(fds, nfds, 100)) == 0)
        ;
    return r;
}
