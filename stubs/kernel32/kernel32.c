/*
 * Stand-in for kernel32 on Linux, for running Quarerio.Public here: exactly the kernel32
 * functions that the library calls through DllImport, each doing the real work with POSIX
 * calls. Built by kernel32.targets into the output folder as kernel32.dll.so and
 * libKernel32.so; on Windows the real kernel32 answers and this file is not built.
 * A failure returns what Win32 returns, with errno left set: .NET hands errno back through
 * Marshal.GetLastWin32Error for DllImports declared with SetLastError = true.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <locale.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;

#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define CREATE_NEW 1
#define CREATE_ALWAYS 2
#define OPEN_ALWAYS 4
#define TRUNCATE_EXISTING 5
#define FILE_ATTRIBUTE_READONLY 0x1u
#define FILE_ATTRIBUTE_DIRECTORY 0x10u
#define FILE_ATTRIBUTE_NORMAL 0x80u
#define INVALID_FILE_ATTRIBUTES 0xFFFFFFFFu
#define WRITE_BITS (S_IWUSR | S_IWGRP | S_IWOTH)

/* The handle is the file descriptor; the share mode, security, flags and template are not used. */
int CreateFile(const char *lpFileName, uint32_t dwDesiredAccess, uint32_t dwShareMode, int lpSecurityAttributes,
               uint32_t dwCreationDisposition, uint32_t dwFlagsAndAttributes, int hTemplateFile) {
    int flags = O_RDONLY;
    if (dwDesiredAccess & GENERIC_WRITE)
        flags = (dwDesiredAccess & GENERIC_READ) ? O_RDWR : O_WRONLY;
    switch (dwCreationDisposition) {
    case CREATE_NEW: flags |= O_CREAT | O_EXCL; break;
    case CREATE_ALWAYS: flags |= O_CREAT | O_TRUNC; break;
    case OPEN_ALWAYS: flags |= O_CREAT; break;
    case TRUNCATE_EXISTING: flags |= O_TRUNC; break;
    }
    return open(lpFileName, flags, 0666);
}

BOOL ReadFile(intptr_t hFile, void *lpBuffer, int nNumberOfBytesToRead, int *lpNumberOfBytesRead, void *lpOverlapped) {
    ssize_t done = read((int) hFile, lpBuffer, nNumberOfBytesToRead);
    *lpNumberOfBytesRead = done < 0 ? 0 : (int) done;
    return done >= 0;
}

BOOL WriteFile(intptr_t hFile, const void *lpBuffer, int nNumberOfBytesToWrite, int *lpNumberOfBytesWritten,
               void *lpOverlapped) {
    ssize_t done = write((int) hFile, lpBuffer, nNumberOfBytesToWrite);
    *lpNumberOfBytesWritten = done < 0 ? 0 : (int) done;
    return done >= 0;
}

BOOL CloseHandle(intptr_t hObject) {
    return close((int) hObject) == 0;
}

/* dwMoveMethod: FILE_BEGIN, FILE_CURRENT and FILE_END are 0, 1 and 2, as SEEK_SET, SEEK_CUR and SEEK_END. */
int32_t SetFilePointer(intptr_t hFile, int32_t lDistanceToMove, int32_t *lpDistanceToMoveHigh, uint32_t dwMoveMethod) {
    off_t distance = lDistanceToMove;
    if (lpDistanceToMoveHigh != NULL)
        distance = (off_t) (((uint64_t) (uint32_t) *lpDistanceToMoveHigh << 32) | (uint32_t) lDistanceToMove);
    off_t position = lseek((int) hFile, distance, (int) dwMoveMethod);
    if (position < 0)
        return -1;
    if (lpDistanceToMoveHigh != NULL)
        *lpDistanceToMoveHigh = (int32_t) (position >> 32);
    return (int32_t) position;
}

int32_t GetFileSize(intptr_t hFile, int32_t *lpFileSizeHigh) {
    struct stat info;
    if (fstat((int) hFile, &info) != 0)
        return -1;
    if (lpFileSizeHigh != NULL)
        *lpFileSizeHigh = (int32_t) (info.st_size >> 32);
    return (int32_t) info.st_size;
}

BOOL FlushFileBuffers(intptr_t hFile) {
    return fsync((int) hFile) == 0;
}

/* The file ends at the current position. */
BOOL SetEndOfFile(intptr_t hFile) {
    off_t position = lseek((int) hFile, 0, SEEK_CUR);
    return position >= 0 && ftruncate((int) hFile, position) == 0;
}

uint32_t GetFileAttributes(const char *lpFileName) {
    struct stat info;
    if (stat(lpFileName, &info) != 0)
        return INVALID_FILE_ATTRIBUTES;
    uint32_t attributes = S_ISDIR(info.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : 0;
    if ((info.st_mode & WRITE_BITS) == 0)
        attributes |= FILE_ATTRIBUTE_READONLY;
    return attributes == 0 ? FILE_ATTRIBUTE_NORMAL : attributes;
}

/* Only ReadOnly has a POSIX counterpart: it clears the write bits, its absence sets the owner's. */
BOOL SetFileAttributes(const char *lpFileName, uint32_t dwFileAttributes) {
    struct stat info;
    if (stat(lpFileName, &info) != 0)
        return 0;
    mode_t mode = info.st_mode & 07777;
    mode = (dwFileAttributes & FILE_ATTRIBUTE_READONLY) ? (mode & ~WRITE_BITS) : (mode | S_IWUSR);
    return chmod(lpFileName, mode) == 0;
}

uint32_t GetTickCount(void) {
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (uint32_t) ((uint64_t) now.tv_sec * 1000 + now.tv_nsec / 1000000);
}

/*
 * Allocates the UTF-16 text of strerror for dwMessageId, to be freed with LocalFree; the other arguments are not
 * used. The text is taken in the C locale, where it is ASCII, so each char is one UTF-16 unit.
 */
int FormatMessageW(int dwFlags, int lpSource, int dwMessageId, int dwLanguageId, uint16_t **lpBuffer, int nSize,
                   int *arguments) {
    locale_t c_locale = newlocale(LC_ALL_MASK, "C", (locale_t) 0);
    if (c_locale == (locale_t) 0)
        return 0;
    const char *text = strerror_l(dwMessageId, c_locale);
    size_t length = strlen(text);
    uint16_t *buffer = malloc((length + 1) * sizeof(uint16_t));
    *lpBuffer = buffer;
    if (buffer != NULL)
        for (size_t i = 0; i <= length; i++)
            buffer[i] = (unsigned char) text[i];
    freelocale(c_locale);
    return buffer == NULL ? 0 : (int) length;
}

void *LocalFree(void *hMem) {
    free(hMem);
    return NULL;
}
