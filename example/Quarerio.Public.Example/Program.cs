/*
 * Writes the command-line words, joined by single spaces, to the named file, then reopens the
 * file, reads its bytes into a ByteString and prints them as hex and text with the elapsed
 * milliseconds.
 */
using System;
using System.Linq;
using Quarerio.Public;
using Quarerio.Public.Exceptions;
using Quarerio.Public.Routines;

namespace Quarerio.Public.Example {
    /// <summary>
    /// Writes the words to FILE with PrvFileStream, reads them back and prints them
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            // Only the path is required: with no words, an empty text is written and read back.
            if (args.Length < 1) {
                Console.Error.WriteLine("usage: Quarerio.Public.Example FILE WORD...");
                return 2;
            }

            try {
                Stopwatch watch = Stopwatch.StartNew();
                // For example, arguments "out.bin hello world" produce the text "hello world".
                ByteString text = new ByteString(string.Join(" ", args.Skip(1)));
                using (PrvFileStream file = new PrvFileStream(args[0], FileModeEx.CreateAlways, FileAccessEx.Write, FileShareEx.None)) {
                    file.Write(text.ToArray(), 0, (int) text.Length);
                }

                ByteString read = new ByteString();
                using (PrvFileStream file = new PrvFileStream(args[0], FileAccessEx.Read)) {
                    byte[] buffer = new byte[file.Length];
                    // Only the byte count returned by this single Read call is added, so a short
                    // read keeps just the bytes actually filled.
                    read.Add(buffer, 0, file.Read(buffer, 0, buffer.Length));
                }
                watch.Stop();

                Console.WriteLine("hex:  " + read.ToHexString());
                Console.WriteLine("text: " + read.ToString());
                Console.WriteLine("ms:   " + watch.ElapsedMilliseconds);
                return 0;
            }
            catch (TMy_Exception e) {
                // Exit code 1 marks a library error, 2 a usage error and 0 success; other
                // exception types are not caught here.
                Console.Error.WriteLine("error " + e.ErrorCode + ": " + e.Message);
                return 1;
            }
        }
    }
}
