/*
 * Stand-in for the modem-control lines (DTR, RTS, CTS, ...) of a serial port, for ports that are
 * pseudo-terminals. Mono's SerialPort sets DTR/RTS when it opens a port, and Linux answers those
 * ioctls on a pty with ENOTTY, so the open fails. Preloaded (LD_PRELOAD=.../ptymodem.so), this
 * answers the modem-line requests of a pty as a cable with its lines up would: setting succeeds,
 * reading gives DTR, RTS, CTS, DSR and carrier on. Every other request, and every real serial
 * port, goes to the system as before. So the program's serial code can open a pty made by socat. Build: gcc -shared -fPIC -o ptymodem.so ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	va_list args;
	void *arg;
	int result;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	result = real_ioctl(fd, request, arg);
	if (result == -1 && errno == ENOTTY) {
		if (request == TIOCMGET) {
			*(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
			return 0;
		}
		if (request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)
			return 0;
	}
	return result;
}
