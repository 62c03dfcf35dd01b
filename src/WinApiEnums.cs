/*
 * Holds failure codes for file operations and enums whose values mirror Win32 file access, flag,
 * creation, sharing and FormatMessage constants.
 */
using System;

namespace Quarerio.Public {
    public enum ExceptCodeWinAPI {
        FailedCreateFile = 1,
        FailedGetFileSize = 2,
        FailedCloseHandle = 3,
        FailedSetFilePointer = 4,
        FailedFlushFileBuffers = 5,
        FailedSetEndOfFile = 6,
        FailedReadFile = 7,
        FailedWriteFile = 8,
        DataNotWriten = 9,
        IncorrectHandle = 10,
        FailedGetFileAttributes = 11,
        FailedSetFileAttributes = 12,
    }

    /// <summary>
    /// These are the GENERIC_READ, GENERIC_WRITE, GENERIC_EXECUTE and GENERIC_ALL bits, so they
    /// combine with bitwise OR.
    /// </summary>
    [Flags]
    public enum FileAccessEx : uint {
        Read = 0x80000000,
        Write = 0x40000000,
        Execute = 0x20000000,
        All = 0x10000000,
    }

    public enum FileFlagsEx : uint {
        None = 0,
        WriteThrough = 0x80000000,
        Overlapped = 0x40000000,
        RandomAccess = 0x10000000,
        SequentialScan = 0x08000000,
        DeleteOnClose = 0x04000000,
    }

    /// <summary>
    /// Values 1 to 5 match the CreateFile dispositions from CREATE_NEW to TRUNCATE_EXISTING.
    /// </summary>
    public enum FileModeEx {
        CreateNew = 1,
        CreateAlways = 2,
        OpenExisting = 3,
        OpenAlways = 4,
        TruncateExisting = 5,
        OpenForLoader = 6,
    }

    public enum FileShareEx {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
        Delete = 4,
    }

    [Flags]
    public enum FormatMessageFlags {
        AllocateBuffer = 0x100,
        IgnoreInserts = 0x200,
        FromString = 0x400,
        FromHModule = 0x800,
        FromSystem = 0x1000,
        ArgumentArray = 0x2000,
        /// <summary>
        /// MaxWidthMask covers the low byte that holds a line width, not a single flag bit.
        /// </summary>
        MaxWidthMask = 0xFF,
    }
}
