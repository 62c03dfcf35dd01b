/*
 * Tests of ByteString, a growable byte buffer that can be edited in place, searched, sliced and
 * read bit by bit. Each test builds its own ByteString, changes it through the public members and
 * checks the outcome through ToString, ToArray or Length, so no state is shared between tests.
 * Many cases pin down edge rules: counts that run past the end are cut short, indexes outside the
 * current length throw an Exception whose message starts with "invalid index", and reads that
 * start past the end give null or an empty value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quarerio.Public.Routines;
using Xunit;

namespace Quarerio.Public.Tests {
    /// <summary>
    /// Jobs 1, 2 and 3: ByteString edit, read and search, bits
    /// </summary>
    public class ByteStringTests {
        /// <summary>
        /// Encodes with ASCII so that each character of a test literal becomes exactly one byte. It
        /// is internal static because PrvFileStreamTests imports it with using static.
        /// </summary>
        internal static byte[] Bytes(string aString) {
            return Encoding.ASCII.GetBytes(aString);
        }

        [Fact]
        public void Add_builds_bytes_past_the_capacity() {
            // The capacity is only 2, yet ten bytes are appended below, so Add is expected to grow
            // the buffer as it goes.
            ByteString text = new ByteString(2);
            text.Add((byte) 'a');
            text.Add(Bytes("bc"));
            // Reads from offset 1 of "xde" with a count of 5, but only two bytes remain, so only
            // "de" is appended.
            text.Add(Bytes("xde"), 1, 5);
            // The string overload takes the same offset and count, so only "f" is added here.
            text.Add("xfy", 1, 1);
            text.Add(new ByteString("gh"));
            text.Add(new ByteString("xij"), 1, 5);

            Assert.Equal("abcdefghij", text.ToString());
            Assert.Equal(10u, text.Length);
        }

        [Fact]
        public void Add_of_itself_appends_what_it_held_before() {
            ByteString text = new ByteString("abc");
            // Adding the string to itself must copy only the three bytes it held before the call,
            // giving "abcabc" rather than a copy that keeps chasing its own growing end.
            text.Add(text);
            Assert.Equal("abcabc", text.ToString());
            // Offset 4 of "abcabc" leaves two bytes, "bc", so the count of 5 is cut down to 2.
            text.Add(text, 4, 5);
            Assert.Equal("abcabcbc", text.ToString());
        }

        [Fact]
        public void Copy_constructor_copies_by_value() {
            ByteString source = new ByteString("abc");
            ByteString copy = new ByteString(source);
            // Writing to the copy and adding to it must leave the source unchanged, so the copy
            // needs its own buffer.
            copy[0] = (byte) 'X';
            copy.Add((byte) 'd');

            Assert.Equal("abc", source.ToString());
            Assert.Equal("Xbcd", copy.ToString());
        }

        [Fact]
        public void String_constructor_takes_every_encoded_byte() {
            ByteString text = new ByteString("привет");

            // The bytes are expected to match Encoding.Default, and ToString is expected to decode
            // them back to the same text, so non-ASCII characters survive the round trip.
            Assert.Equal(Encoding.Default.GetBytes("привет"), text.ToArray());
            Assert.Equal("привет", text.ToString());
        }

        [Fact]
        public void Remove_shifts_the_rest_cuts_past_the_end_and_checks_the_start() {
            ByteString text = new ByteString("abcdef");
            // Removes two bytes from index 1, "bc", and shifts "def" left to give "adef".
            text.Remove(1, 2);
            Assert.Equal("adef", text.ToString());
            // A count of 100 runs past the end, so everything from index 2 onward is removed.
            text.Remove(2, 100);
            Assert.Equal("ad", text.ToString());
            // With a zero count, a start index of 5 in a two-byte string is not rejected and
            // nothing changes.
            text.Remove(5, 0);
            Assert.Equal("ad", text.ToString());

            // Start index 2 equals the length of "ad", and with a count of 1 this throws. A
            // negative start also throws.
            Assert.StartsWith("invalid index", Assert.Throws<Exception>(() => text.Remove(2, 1)).Message);
            Assert.Throws<Exception>(() => text.Remove(-1, 1));
        }

        [Fact]
        public void Clear_empties_and_the_string_can_be_filled_again() {
            ByteString text = new ByteString("abc");
            // After Clear the length is zero, but the buffer can still be appended to.
            text.Clear();
            Assert.Equal(0u, text.Length);
            text.Add((byte) 'z');
            Assert.Equal("z", text.ToString());
        }

        [Fact]
        public void Replace_changes_the_first_pattern_of_the_same_length_only() {
            ByteString text = new ByteString("abcabc");

            // Replace overwrites only the first match, at index 1, and only when the pattern and
            // the replacement have the same length. It returns whether it replaced anything.
            Assert.True(text.Replace(new ByteString("bc"), new ByteString("XY")));
            Assert.Equal("aXYabc", text.ToString());
            // A replacement of a different length returns false and leaves the text unchanged,
            // even though the pattern is present.
            Assert.False(text.Replace(new ByteString("bc"), new ByteString("X")));
            Assert.False(text.Replace(new ByteString("zz"), new ByteString("YY")));
            Assert.Equal("aXYabc", text.ToString());
        }

        [Fact]
        public void Replace_at_index_stops_at_the_end_and_ignores_minus_one() {
            ByteString text = new ByteString("abcdef");
            // Writing "QQQ" at index 4 of a six-byte string fits only two bytes. The third is
            // dropped and the length stays 6.
            text.Replace(4, new ByteString("QQQ"));
            Assert.Equal("abcdQQ", text.ToString());
            // An index of -1, the value IndexOf returns when nothing is found, leaves the text
            // unchanged, so a search result can be passed straight in.
            text.Replace(-1, new ByteString("ZZ"));
            Assert.Equal("abcdQQ", text.ToString());
        }

        [Fact]
        public void Insert_puts_bytes_at_an_index_and_moves_the_rest_behind() {
            ByteString text = new ByteString("ad");
            // The arguments are source, target index, source offset and count: "bc" from "xbcx"
            // goes in at index 1 of "ad".
            text.Insert("xbcx", 1, 1, 2);
            Assert.Equal("abcd", text.ToString());

            // An index equal to the length, 4, is allowed and appends at the end.
            text.Insert(Bytes("xef"), 4, 1, 2);
            Assert.Equal("abcdef", text.ToString());

            // The count of 10 is cut to the two bytes after offset 1, so "yz" goes to the front.
            // The next line then puts "2" in front of that.
            text.Insert(Bytes("xyz"), 0, 1, 10);
            text.Insert("12", 0, 1, 10);
            Assert.Equal("2yzabcdef", text.ToString());

            // The single-byte overload writes '-' three times at index 3. The 99 in the third
            // position has no visible effect on the result.
            text.Insert((byte) '-', 3, 99, 3);
            Assert.Equal("2yz---abcdef", text.ToString());
        }

        [Fact]
        public void Insert_outside_the_string_throws_and_changes_nothing() {
            ByteString text = new ByteString("ab");

            // Index 3 is past the two-byte string and throws with the exact message "invalid
            // index". The last assertion checks that none of the three failed calls changed the
            // text.
            Assert.Equal("invalid index", Assert.Throws<Exception>(() => text.Insert(Bytes("x"), 3, 0, 1)).Message);
            Assert.Throws<Exception>(() => text.Insert("x", -1, 0, 1));
            Assert.Throws<Exception>(() => text.Insert((byte) 'x', 3, 0, 1));
            Assert.Equal("ab", text.ToString());
        }

        [Fact]
        public void Read_and_search() {
            ByteString text = new ByteString("hello world");

            // Index 4 of "hello world" is 'o'. The overloads below search for a string, a byte
            // array, a ByteString and a single byte, and each returns the start index of the first
            // match.
            Assert.Equal((byte) 'o', text[4]);
            Assert.Equal(6, text.IndexOf("wor"));
            Assert.Equal(3, text.IndexOf(Bytes("lo")));
            Assert.Equal(9, text.IndexOf(new ByteString("ld")));
            Assert.Equal(6, text.IndexOf((byte) 'w'));
            Assert.Equal(Bytes("world"), text.SubArray(6, 5));
            Assert.Equal("world", text.SubString(6, 5));
            Assert.Equal("hello", text.SubByteString(0, 5).ToString());
            // ToString(3, 4) reads four characters from index 3: "lo w".
            Assert.Equal("lo w", text.ToString(3, 4));
            Assert.Equal(Bytes("hello world"), text.ToArray());
        }

        [Fact]
        public void IndexOf_gives_minus_one_when_absent_or_longer_than_the_string() {
            ByteString text = new ByteString("abc");

            // Every overload returns -1 both for a pattern that is absent and for one longer than
            // the string.
            Assert.Equal(-1, text.IndexOf("bd"));
            Assert.Equal(-1, text.IndexOf("abcd"));
            Assert.Equal(-1, text.IndexOf(Bytes("cb")));
            Assert.Equal(-1, text.IndexOf(Bytes("abcd")));
            Assert.Equal(-1, text.IndexOf(new ByteString("ca")));
            Assert.Equal(-1, text.IndexOf(new ByteString("abcd")));
            Assert.Equal(-1, text.IndexOf((byte) 'd'));
        }

        [Fact]
        public void Indexer_throws_past_the_length_even_within_the_capacity() {
            // The capacity is 10 but the length is only 1, so the indexer checks against the
            // length. Reading or writing index 1 throws.
            ByteString text = new ByteString(10);
            text.Add((byte) 'a');

            Assert.Equal("invalid index", Assert.Throws<Exception>(() => text[1]).Message);
            Assert.Throws<Exception>(() => text[1] = 0);
        }

        [Fact]
        public void Sub_parts_are_cut_at_the_end_and_null_or_empty_past_it() {
            ByteString text = new ByteString("abcde");

            // The three slicing calls cut a count that runs past the end, so (3, 10) on "abcde"
            // gives "de".
            Assert.Equal(Bytes("de"), text.SubArray(3, 10));
            Assert.Equal("de", text.SubString(3, 10));
            Assert.Equal("de", text.SubByteString(3, 10).ToString());
            // A start equal to the length gives an empty array. A start past the length gives null
            // from SubArray and SubByteString but an empty string from SubString, so callers must
            // check for null on the first two.
            Assert.Empty(text.SubArray(5, 1));
            Assert.Null(text.SubArray(6, 1));
            Assert.Equal("", text.SubString(6, 1));
            Assert.Null(text.SubByteString(6, 1));
        }

        [Fact]
        public void ToHexString_gives_two_digits_and_a_space_a_byte() {
            ByteString text = new ByteString();
            text.Add(new byte[] { 0x01, 0x0A, 0xFF });

            // Each byte becomes two uppercase hex digits followed by a space, so three bytes give
            // nine characters, including a trailing space.
            Assert.Equal("01 0A FF ", text.ToHexString());
        }

        [Fact]
        public void IsEqual_compares_length_and_bytes() {
            ByteString text = new ByteString("abc");

            Assert.True(text.IsEqual(new ByteString("abc")));
            Assert.False(text.IsEqual(new ByteString("abd")));
            // "ab" matches the first two bytes of "abc" but still compares unequal, because the
            // lengths differ.
            Assert.False(text.IsEqual(new ByteString("ab")));
        }

        [Fact]
        public void SizeOfByteStringList_adds_up_the_lengths() {
            List<ByteString> list = new List<ByteString> { new ByteString("ab"), new ByteString(), new ByteString("cde") };

            // The lengths 2 + 0 + 3 add up to 5. An empty ByteString adds nothing, and the sum is
            // returned as uint.
            Assert.Equal(5u, ByteString.SizeOfByteStringList(list));
        }

        [Fact]
        public void Bits_are_read_from_the_low_bit_of_byte_0_and_set() {
            ByteString text = new ByteString();
            text.Add(new byte[] { 0x01, 0x80 });

            // Bit n is bit n % 8 of byte n / 8, counted from the low bit. Bit 0 is 0x01 of byte 0
            // and bit 15 is 0x80 of byte 1. Bit 16 lies past the two bytes and reads as 0 rather
            // than throwing.
            Assert.Equal(1, text.GetBitValue(0));
            Assert.Equal(0, text.GetBitValue(1));
            Assert.Equal(1, text.GetBitValue(15));
            Assert.Equal(0, text.GetBitValue(16));

            // Setting bit 9 turns on 0x02 in byte 1, giving 0x82. A value of 5 on the next line
            // also sets the bit, turning on 0x08 in byte 0 to give 0x09, so any nonzero value
            // counts as 1.
            text.SetBitValue(9, 1);
            text.SetBitValue(3, 5);
            Assert.Equal(new byte[] { 0x09, 0x82 }, text.ToArray());

            // Clearing bit 15 drops 0x80, giving 0x02. Bit 2 was already 0, so byte 0 stays 0x09.
            text.SetBitValue(15, 0);
            text.SetBitValue(2, 0);
            Assert.Equal(new byte[] { 0x09, 0x02 }, text.ToArray());
        }
    }
}
