/* Stand-in for the Windows CE device's system library coredll, with the two calls the program
 * makes. Built by src/SurveyArea.csproj as libcoredll.so and libCoredll.so beside the program. */
#include <stdio.h>
#include <string.h>
#include <sys/statvfs.h>

#define IOCTL_HAL_GET_DEVICEID 0x01010054

/* Fills a DEVICE_ID: dwSize, dwPresetIDOffset, dwPresetIDBytes, dwPlatformIDOffset and
 * dwPlatformIDBytes, then the ID bytes. This machine's 16-byte ID from /etc/machine-id gives 10
 * preset bytes and 6 platform bytes. */
unsigned int KernelIoControl(unsigned int code, void *inbuf, unsigned int insize,
                             unsigned char *buf, unsigned int outsize, unsigned int returned)
{
    unsigned int header[5] = { 36, 20, 10, 30, 6 };
    unsigned int byte;
    int i;
    FILE *f;

    if (code != IOCTL_HAL_GET_DEVICEID || outsize < header[0])
        return 0;
    memset(buf, 0, header[0]);
    memcpy(buf, header, sizeof header);
    f = fopen("/etc/machine-id", "r");
    if (f == NULL)
        return 0;
    for (i = 0; i < 16 && fscanf(f, "%2x", &byte) == 1; i++)
        buf[20 + i] = (unsigned char)byte;
    fclose(f);
    return 1;
}

/* Answers from statvfs of the path, with the device's backslashes read as slashes. */
int GetDiskFreeSpaceEx(const char *path, unsigned long long *freeToCaller,
                       unsigned long long *total, unsigned long long *totalFree)
{
    char unixpath[4096];
    struct statvfs st;
    int i;

    for (i = 0; path[i] != 0 && i < (int)sizeof unixpath - 1; i++)
        unixpath[i] = path[i] == '\\' ? '/' : path[i];
    unixpath[i] = 0;
    if (statvfs(unixpath, &st) != 0)
        return 0;
    *freeToCaller = (unsigned long long)st.f_bavail * st.f_frsize;
    *total = (unsigned long long)st.f_blocks * st.f_frsize;
    *totalFree = (unsigned long long)st.f_bfree * st.f_frsize;
    return 1;
}
