/*
 * Stand-in for the Windows system libraries that the program calls through DllImport
 * (kernel32.dll, user32.dll). Mono's <dllmap> in PSPFeeder.exe.config points those names here.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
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

/*
 * user32 SystemParametersInfo, as the stand-in desktop: SPI_SETDESKWALLPAPER (20) records the
 * wallpaper by copying the bitmap it is given to $HOME/Desktop/wallpaper.bmp. Other actions are
 * refused.
 */
int SystemParametersInfo(int action, int param, const char *value, int winIni)
{
	char target[4096];
	char buffer[65536];
	const char *home = getenv("HOME");
	FILE *in, *out;
	size_t n;

	if (action != 20 || value == NULL || home == NULL)
		return 0;
	snprintf(target, sizeof target, "%s/Desktop", home);
	mkdir(target, 0755);
	snprintf(target, sizeof target, "%s/Desktop/wallpaper.bmp", home);
	in = fopen(value, "rb");
	if (in == NULL)
		return 0;
	out = fopen(target, "wb");
	if (out == NULL)
	{
		fclose(in);
		return 0;
	}
	while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
		fwrite(buffer, 1, n, out);
	fclose(in);
	fclose(out);
	return 1;
}
