/*
 * Tests of PrvFileStream, a file stream with its own access, mode and share enums and coded
 * errors. FileTests gives each test instance a new temporary folder, which xUnit removes through
 * Dispose after the test. PrvFileStreamTests covers writing and reading, open modes, seeking,
 * offsets past 4 GB, SetLength, copying to and from a MemoryStream, and file attributes.
 * Win32ErrorTests checks the FileIO error codes 5001, 5010, 5011 and 5012 and the message form
 * "prefix: (0xN) system text".
 */
using System;
using System.IO;
using Quarerio.Public.Exceptions;
using Xunit;
using static Quarerio.Public.Tests.ByteStringTests;

namespace Quarerio.Public.Tests {
    /// <summary>
    /// A new folder of temporary files for each test
    /// </summary>
    public abstract class FileTests : IDisposable {
        /// <summary>
        /// A GUID in "N" format, 32 hex digits with no dashes, makes each folder name unique, so
        /// parallel tests never share files.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "quarerio-" + Guid.NewGuid().ToString("N"));

        protected FileTests() {
            Directory.CreateDirectory(Folder);
        }

        public void Dispose() {
            // The recursive delete also removes every file a test left behind.
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// With text, the file is created with that content. Without text, only the path is built,
        /// so tests can name files that do not exist.
        /// </summary>
        protected string FilePath(string name, string text = null) {
            string path = Path.Combine(Folder, name);
            if (text != null)
                File.WriteAllText(path, text);
            return path;
        }
    }

    /// <summary>
    /// Jobs 5 and 6: PrvFileStream reads and writes a file, file attributes
    /// </summary>
    public class PrvFileStreamTests : FileTests {
        [Fact]
        public void Write_then_read_a_file() {
            string path = FilePath("data.bin");
            using (PrvFileStream file = new PrvFileStream(path, FileAccessEx.Write)) {
                Assert.False(file.CanRead);
                Assert.True(file.CanWrite);
                // Writes the five bytes after offset 1, "hello". Together with the '!' on the next
                // line, the length and position both come to 6.
                file.Write(Bytes("xhello"), 1, 5);
                file.WriteByte((byte) '!');
                file.Flush();
                Assert.Equal(6, file.Length);
                Assert.Equal(6, file.Position);
            }
            Assert.Equal("hello!", File.ReadAllText(path));

            PrvFileStream reader = new PrvFileStream(path, FileAccessEx.Read);
            byte[] buffer = new byte[8];
            Assert.True(reader.IsOpen);
            Assert.True(reader.CanRead);
            Assert.False(reader.CanWrite);
            Assert.Equal(path, reader.FileName);
            // Asks for seven bytes at offset 1 of the buffer and gets the six in the file. Buffer
            // bytes 0 and 7 stay zero, as the next assertion checks.
            Assert.Equal(6, reader.Read(buffer, 1, 7));
            Assert.Equal(Bytes("\0hello!\0"), buffer);
            // At end of file ReadByte gives -1, as Stream.ReadByte does.
            Assert.Equal(-1, reader.ReadByte());
            reader.Close();
            Assert.False(reader.IsOpen);
            Assert.False(reader.CanRead || reader.CanSeek);
            // A second Close on a stream that is already closed is expected not to throw.
            reader.Close();
        }

        [Fact]
        public void Open_modes_keep_empty_or_create_the_file() {
            string path = FilePath("data.bin", "abc");
            using (PrvFileStream file = new PrvFileStream(path, FileAccessEx.Write))
                Assert.Equal(3, file.Length);
            using (PrvFileStream file = new PrvFileStream(path, FileModeEx.CreateAlways, FileAccessEx.Write, FileShareEx.None))
                Assert.Equal(0, file.Length);
            Assert.Equal(0, new FileInfo(path).Length);

            // FileAccessEx.All on a path that does not exist creates the file and allows both
            // writing and reading after a seek.
            using (PrvFileStream file = new PrvFileStream(FilePath("new.bin"), FileAccessEx.All)) {
                file.Write(Bytes("xyz"), 0, 3);
                file.Seek(0, SeekOrigin.Begin);
                Assert.Equal('x', file.ReadByte());
            }
        }

        [Fact]
        public void Seek_and_Position_move_from_begin_current_and_end() {
            using (PrvFileStream file = new PrvFileStream(FilePath("data.bin", "0123456789"), FileAccessEx.All)) {
                // Seek returns the new position. After '3' is read the position is 4, so +2 from
                // Current gives 6. On ten bytes, -2 from End gives 8.
                Assert.Equal(3, file.Seek(3, SeekOrigin.Begin));
                Assert.Equal('3', file.ReadByte());
                Assert.Equal(6, file.Seek(2, SeekOrigin.Current));
                Assert.Equal('6', file.ReadByte());
                Assert.Equal(8, file.Seek(-2, SeekOrigin.End));
                Assert.Equal('8', file.ReadByte());
                file.Position = 1;
                Assert.Equal('1', file.ReadByte());
                Assert.Equal(2, file.Position);
                // The position is 2, so -3 from Current would give -1. This fails with code 5004
                // under the FileIO class.
                Assert.Equal(5004, Assert.ThrowsAny<TMy_Exception>(() => file.Seek(-3, SeekOrigin.Current)).ErrorCode);
            }
        }

        [Fact]
        public void Length_and_Position_past_4_GB() {
            string path = FilePath("big.bin");
            // 8 GiB minus one byte is far beyond any 32-bit length, so reading it checks that
            // 64-bit sizes pass through whole.
            long size = (8L << 30) - 1;
            using (FileStream sparse = File.Create(path))
                sparse.SetLength(size);
            using (PrvFileStream file = new PrvFileStream(path, FileAccessEx.All)) {
                Assert.Equal(size, file.Length);
                // 4 GiB minus 1 is 0xFFFFFFFF, the largest 32-bit offset. Reading the byte back
                // with a plain FileStream shows the write landed at exactly that offset.
                file.Position = (4L << 30) - 1;
                file.WriteByte((byte) 'x');
            }
            using (FileStream back = File.OpenRead(path)) {
                back.Position = (4L << 30) - 1;
                Assert.Equal('x', back.ReadByte());
                Assert.Equal(size, back.Length);
            }
        }

        [Fact]
        public void SetLength_cuts_or_extends_the_file_and_keeps_the_position_inside() {
            string path = FilePath("data.bin", "0123456789");
            using (PrvFileStream file = new PrvFileStream(path, FileAccessEx.All)) {
                file.Position = 8;
                // Cutting the file to 4 bytes also pulls the position back from 8 to 4. Extending
                // it to 6 leaves the position at 4, so 'x' is written at 4 and byte 5 stays zero.
                file.SetLength(4);
                Assert.Equal(4, file.Length);
                Assert.Equal(4, file.Position);
                file.SetLength(6);
                Assert.Equal(4, file.Position);
                file.WriteByte((byte) 'x');
            }
            Assert.Equal(Bytes("0123x\0"), File.ReadAllBytes(path));
        }

        [Fact]
        public void MemoryStream_is_written_and_read_in_chunks_up_to_the_end() {
            // A fixed seed, 1, makes the 5000 random bytes the same on every run.
            byte[] data = new byte[5000];
            new Random(1).NextBytes(data);
            using (PrvFileStream file = new PrvFileStream(FilePath("data.bin"), FileAccessEx.All)) {
                file.Write(new MemoryStream(data), data.Length);
                Assert.Equal(5000, file.Length);

                file.Position = 0;
                MemoryStream back = new MemoryStream();
                // Asks for 6000 bytes but gets 5000, because reading stops at end of file instead
                // of failing.
                Assert.Equal(5000, file.Read(back, 6000));
                Assert.Equal(data, back.ToArray());

                // Asking to write one byte from an empty MemoryStream fails with code 5009.
                TMy_Exception error = Assert.ThrowsAny<TMy_Exception>(() => file.Write(new MemoryStream(), 1));
                Assert.Equal(5009, error.ErrorCode);
            }
        }

        [Fact]
        public void Attributes_of_a_file_and_a_folder() {
            string path = FilePath("data.bin", "abc");

            Assert.True(PrvFileStream.Exists(path));
            Assert.False(PrvFileStream.Exists(FilePath("missing.bin")));
            // The comparisons are exact, so a folder must report only Directory and a file only
            // Normal. The two SetAttributes calls round-trip ReadOnly and then Normal.
            Assert.Equal(FileAttributes.Directory, PrvFileStream.GetAttributes(Folder));
            Assert.Equal(FileAttributes.Normal, PrvFileStream.GetAttributes(path));
            PrvFileStream.SetAttributes(path, FileAttributes.ReadOnly);
            Assert.Equal(FileAttributes.ReadOnly, PrvFileStream.GetAttributes(path));
            PrvFileStream.SetAttributes(path, FileAttributes.Normal);
            Assert.Equal(FileAttributes.Normal, PrvFileStream.GetAttributes(path));
        }
    }

    /// <summary>
    /// Job 7: a failing Win32 call throws PrvWinAPIException with the system's text
    /// </summary>
    public class Win32ErrorTests : FileTests {
        [Fact]
        public void Missing_file_opened_for_reading_gives_5001_with_the_system_text() {
            // Win32ErrorTests use their own temporary folder. The Win32Error field is read by
            // reflection from the concrete exception type. It holds 2, the same number shown as
            // "(0x2)" in the message.
            TMy_Exception error = Assert.ThrowsAny<TMy_Exception>(() => new PrvFileStream(FilePath("missing.bin"), FileAccessEx.Read));

            Assert.Equal(ExceptionClass.FileIO, error.Exception_class);
            Assert.Equal(5001, error.ErrorCode);
            Assert.Equal(ExceptMessWinAPI.FailedCreateFile + ": (0x2) No such file or directory", error.Message);
            Assert.Equal(2, error.GetType().GetField("Win32Error").GetValue(error));
        }

        [Fact]
        public void CreateNew_on_an_existing_file_gives_5001() {
            string path = FilePath("data.bin", "abc");
            // CreateNew on a file that exists fails with 5001 and leaves the content "abc"
            // untouched.
            TMy_Exception error = Assert.ThrowsAny<TMy_Exception>(() => new PrvFileStream(path, FileModeEx.CreateNew, FileAccessEx.All, FileShareEx.None));

            Assert.Equal(5001, error.ErrorCode);
            Assert.EndsWith(") File exists", error.Message);
            Assert.Equal("abc", File.ReadAllText(path));
        }

        [Fact]
        public void Closed_stream_gives_5010() {
            PrvFileStream file = new PrvFileStream(FilePath("data.bin", "abc"), FileAccessEx.Read);
            file.Close();

            // Once the stream is closed, reads and writes both fail with 5010, and the message
            // starts with the IncorrectHandle prefix.
            Assert.Equal(5010, Assert.ThrowsAny<TMy_Exception>(() => file.ReadByte()).ErrorCode);
            TMy_Exception error = Assert.ThrowsAny<TMy_Exception>(() => file.Write(new byte[1], 0, 1));
            Assert.Equal(5010, error.ErrorCode);
            Assert.StartsWith(ExceptMessWinAPI.IncorrectHandle + ": ", error.Message);
        }

        [Fact]
        public void Attributes_of_a_missing_path_give_5011_and_5012() {
            string path = FilePath("missing.bin");

            // For a path that does not exist, GetAttributes fails with 5011 and SetAttributes
            // fails with 5012.
            TMy_Exception error = Assert.ThrowsAny<TMy_Exception>(() => PrvFileStream.GetAttributes(path));
            Assert.Equal(5011, error.ErrorCode);
            Assert.Equal(ExceptMessWinAPI.FailedGetFileAttributes + ": (0x2) No such file or directory", error.Message);
            Assert.Equal(5012, Assert.ThrowsAny<TMy_Exception>(() => PrvFileStream.SetAttributes(path, FileAttributes.Normal)).ErrorCode);
        }
    }
}
