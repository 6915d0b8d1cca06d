/*
 * Stand-in for the Windows system libraries that the program calls through DllImport
 * (kernel32.dll, user32.dll). Mono's <dllmap> in PSPFeeder.exe.config points those names here.
 */
#include <stdint.h>
#include <sys/statvfs.h>

/* kernel32 GetDiskFreeSpaceEx: free and total bytes of the file system that holds the path. */
int GetDiskFreeSpaceEx(const char *path, uint64_t *freeBytesAvailable, uint64_t *totalBytes, uint64_t *totalFreeBytes)
{
	struct statvfs st;
	if (statvfs(path, &st) != 0)
		return 0;
	*freeBytesAvailable = (uint64_t)st.f_bavail * st.f_frsize;
	*totalBytes = (uint64_t)st.f_blocks * st.f_frsize;
	*totalFreeBytes = (uint64_t)st.f_bfree * st.f_frsize;
	return 1;
}
