/*
 * Part of the ECR device stand-in (see README). Loaded with LD_PRELOAD under Mono: Mono's
 * SerialPort sets and reads the modem lines (DTR, RTS) when it opens a port, and the pty that
 * socat links as COM1 refuses those ioctls. Where the real call fails, the modem-line requests
 * answer as done, with no line set; every other request is passed on unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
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
	int res = real_ioctl(fd, request, arg);
	if (res == -1 && (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET))
	{
		if (request == TIOCMGET && arg)
			*(int *)arg = 0;
		return 0;
	}
	return res;
}
