/* Stand-in for MFC's CFile: the members that the upload calls, on a file descriptor kept at +4. */
#include <fcntl.h>
#include <sys/stat.h>
#include <unistd.h>
#include "stubs.h"

int32_t *CFile_Construct(int32_t *file)
{
    file[1] = -1;
    return file;
}

/* The low two bits of openFlags are the access: 0 read, 1 write, 2 both. */
int CFile_Open(int32_t *file, const char *fileName, unsigned openFlags, void *error)
{
    static const int access_modes[] = {O_RDONLY, O_WRONLY, O_RDWR, O_RDONLY};
    file[1] = open(fileName, access_modes[openFlags & 3]);
    return file[1] >= 0;
}

uint64_t CFile_GetLength(int32_t *file)
{
    struct stat status;
    return fstat(file[1], &status) == 0 ? (uint64_t)status.st_size : 0;
}

unsigned CFile_Read(int32_t *file, void *buffer, unsigned count)
{
    unsigned done = 0;
    ssize_t n;
    while (done < count && (n = read(file[1], (char *)buffer + done, count - done)) > 0)
        done += (unsigned)n;
    return done;
}

void CFile_Close(int32_t *file)
{
    close(file[1]);
    file[1] = -1;
}

void CFile_Destruct(int32_t *file)
{
    if (file[1] >= 0)
        close(file[1]);
}
