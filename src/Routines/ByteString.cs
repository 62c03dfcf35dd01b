using System;
using System.Collections.Generic;
using System.Text;

namespace Quarerio.Public.Routines {
    /// <summary>
    /// Growable byte buffer. Only the first FLength bytes of FArray are content; the rest is spare
    /// capacity that may hold stale bytes after Remove or Clear.
    /// </summary>
    public class ByteString {
        public string debug_comment = "";

        /// <summary>
        /// Default capacity for the parameterless and copy constructors. Larger content grows the
        /// array on the first Add.
        /// </summary>
        private uint FCapacity = 30;

        private uint FLength;
        /// <summary>
        /// Public, and replaced by a new array whenever capacity grows, so a reference kept by a
        /// caller stops reflecting later additions. Writing to it directly does not change Length.
        /// </summary>
        public byte[] FArray;

        /// <summary>
        /// Initialize new empty objet of ByteString class
        /// </summary>
        /// <param name="capacity">Initial capacity</param>
        public ByteString(uint Capacity) {
            // Zero is accepted; the first Add then grows the array to the exact size needed.
            FCapacity = Capacity;
            Create_Array();
        }

        /// <summary>
        /// Initialize new empty objet of ByteString class
        /// copy class by value
        /// </summary>
        /// <param name="aByteString">Source</param>
        public ByteString(ByteString aByteString) {
            // The array must exist before Add writes into it. It starts at the default 30 bytes,
            // and Add grows it to the source length if needed.
            Create_Array();
            Add(aByteString);
        }

        /// <summary>
        /// Initialize new empty objet of ByteString class
        /// </summary>
        public ByteString() {
            Create_Array();
        }

        /// <summary>
        /// Initialize new objet of ByteString class based on string objet 
        /// </summary>
        /// <param name="aString">Source</param>
        public ByteString(string aString) {
            // The array is sized to the exact encoded byte count so GetBytes fits. This uses
            // Encoding.Default, while Add(string), Insert(string, ...), IndexOf(string) and
            // SubString cast chars to and from bytes directly.
            FCapacity = (uint) Encoding.Default.GetByteCount(aString);
            Create_Array();
            FLength = (uint) Encoding.Default.GetBytes(aString, 0, aString.Length, FArray, 0);
        }

        /// <summary>
        /// Create array of FCapacity size
        /// </summary>
        private void Create_Array() {
            FArray = new byte[FCapacity];
            return;
        }

        /// <summary>
        /// Create array of size size if sizel is not enough
        /// </summary>
        /// <param name="size">New capacity</param>
        private void Recreate_Array(uint size) {
            // Grows to exactly size with no headroom, so each append past capacity copies the
            // whole content. For example, the 31st byte of a default instance allocates a 31-byte
            // array.
            if (size > FCapacity) {
                FCapacity = size;
                byte[] tmp = new byte[FCapacity];

                if (FArray != null) {
                    // Only the first FLength bytes are carried over; spare bytes beyond the
                    // content are not.
                    for (uint i = 0; i < FLength; i++)
                        tmp[i] = FArray[i];

                    // assign new array to old
                    FArray = tmp;
                }
                // if array null - only reset the count
                else {
                    FLength = 0;
                }
            }
        }

        /// <summary>
        /// Convert ByteString to string
        /// </summary>
        /// <returns>String corresponded to array</returns>
        public override string ToString() {
            return Encoding.Default.GetString(FArray, 0, (int) FLength);
        }

        /// <summary>
        /// Convert byte array to string
        /// </summary>
        /// <param name="startindex">Start of substring</param>
        /// <param name="count">Length of substring</param>
        /// <returns>String of bytes</returns>
        public string ToString(int startindex, int count) {
            // Reads FArray directly, bounded by the array size rather than Length, so bytes beyond
            // the content can be returned.
            return Encoding.Default.GetString(FArray, startindex, count);
        }

        /// <summary>
        /// Convert array of bytes to string of hexadecimal symbols
        /// </summary>
        /// <returns>String of hexadecimal symbols corresponded to array</returns>
        public string ToHexString() {
            // Each byte becomes two uppercase hex digits followed by a space, including a trailing
            // space, e.g. "0A FF ". Empty content gives "".
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < FLength; i++) {
                builder.Append(FArray[i].ToString("X2"));
                builder.Append(' ');
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns a copy of the content; an empty instance yields an empty array, not null.
        /// </summary>
        public byte[] ToArray() {
            return (this.SubArray(0, (int) this.Length));
        }

        /// <summary>
        /// Remove bytes from array given starting index and number of bytes to remove
        /// </summary>
        /// <param name="startindex">Start index of bytes to remove</param>
        /// <param name="count">Number of bytes to remove</param>
        public void Remove(int startindex, int count) {
            //nothing to do
            if (count == 0) {
                // Returns before the index check, so an out-of-range startindex with count 0 is
                // accepted.
                return;
            }

            if ((startindex < 0) || (startindex >= FLength))
                throw new Exception("invalid index ");

            //if the end of removing array is greater than length of array
            if ((startindex + count) >= FLength) {
                FLength = (uint) startindex;
                return;
            }

            // Copying forward is correct here because each destination lies before its source.
            for (int i = startindex + count; i < FLength; i++)
                FArray[i - count] = FArray[i];

            if (FLength - count >= 0)
                FLength -= (uint) count;
            else
                FLength = 0;
        }

        /// <summary>
        /// Returns the index of a specified string in a array
        /// </summary>
        /// <param name="aString">Value to check</param>
        /// <returns>Index of first occurrence, or -1 if not found</returns>
        public int IndexOf(string aString) {
            int iIndex = -1;
            for (int i = 0; i < FLength; i++) {
                // Stops once fewer bytes remain than the pattern has; with 5 bytes and a
                // 3-character pattern the last candidate start is 2. An empty pattern matches at 0
                // whenever the content is not empty.
                if ((i > FLength - aString.Length)) {
                    return iIndex;
                }

                bool fFind = true;
                for (int j = 0; j < aString.Length; j++) {
                    if ((byte) aString[j] != FArray[i + j]) {
                        fFind = false;
                        break;
                    }
                }
                if (fFind) {
                    return i;
                }
            }
            return iIndex;
        }

        /// <summary>
        /// Returns the index of a specified array of bytes in a array
        /// </summary>
        /// <param name="aArray">Value to check</param>
        /// <returns>Index of first occurrence, or -1 if not found</returns>
        public int IndexOf(byte[] aArray) {
            int iIndex = -1;
            for (int i = 0; i < FLength; i++) {
                // int with uint is evaluated as long, so a pattern longer than the content gives a
                // negative bound and returns -1 instead of reading past FLength.
                if ((i > FLength - aArray.Length)) {
                    return iIndex;
                }

                bool fFind = true;
                for (int j = 0; j < aArray.Length; j++) {
                    if (aArray[j] != FArray[i + j]) {
                        fFind = false;
                        break;
                    }
                }
                if (fFind) {
                    return i;
                }
            }
            return iIndex;
        }

        /// <summary>
        /// Returns the index of a specified array of bytes in a array
        /// </summary>
        /// <param name="aArray">Value to check</param>
        /// <returns>Index of first occurrence, or -1 if not found</returns>
        public int IndexOf(ByteString aArray) {
            int iIndex = -1;
            for (int i = 0; i < FLength; i++) {
                // The long cast keeps the subtraction from wrapping. Length is uint, so with 2
                // content bytes and a 5-byte pattern, 2u - 5u would be 4294967293, while the long
                // form gives -3 and ends the search.
                if ((i > (long) FLength - aArray.Length)) {
                    return iIndex;
                }

                bool fFind = true;
                for (int j = 0; j < aArray.Length; j++) {
                    if (aArray[j] != FArray[i + j]) {
                        fFind = false;
                        break;
                    }
                }
                if (fFind) {
                    return i;
                }
            }
            return iIndex;
        }

        public int IndexOf(byte aByte) {
            for (int i = 0; i < FLength; i++) {
                if (FArray[i] == aByte)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Add part of array of bytes to array
        /// </summary>
        /// <param name="aArray">Source array</param>
        /// <param name="startindex">Start position in aArray</param>
        /// <param name="count">Count of bytes from aArray</param>    
        public void Add(byte[] aArray, int startindex, int count) {
            // Capacity grows by count even when the source holds fewer bytes. A 4-byte source with
            // start 2 and count 5 appends 2 bytes.
            Recreate_Array((uint) (FLength + count));
            uint CurrentLength = FLength;
            for (int i = 0; i < count; i++) {
                if (startindex + i >= aArray.Length)
                    break;
                FLength += 1;
                FArray[CurrentLength + i] = aArray[startindex + i];
            }
        }

        /// <summary>
        /// Add all array of bytes to array
        /// </summary>
        /// <param name="aArray">Source array</param>
        public void Add(byte[] aArray) {
            Recreate_Array((uint) (FLength + aArray.Length));
            uint CurrentLength = FLength;
            for (int i = 0; i < aArray.Length; i++) {
                FLength += 1;
                FArray[CurrentLength + i] = aArray[i];
            }
        }

        /// <summary>
        /// Add byte to array
        /// </summary>
        /// <param name="aByte">Source byte</param>
        public void Add(byte aByte) {
            Recreate_Array(FLength + 1);
            FArray[this.FLength] = aByte;
            FLength += 1;
        }

        /// <summary>
        /// Add byte string
        /// </summary>
        /// <param name="aByteString">Source byte string</param>
        public void Add(ByteString aByteString) {
            // The source length is captured before growing, so appending an instance to itself
            // copies its original content once instead of following its own growing Length.
            uint SourceLength = aByteString.Length;
            Recreate_Array(FLength + SourceLength);
            uint CurrentLength = FLength;
            for (int i = 0; i < SourceLength; i++) {
                // Reads the source array directly, skipping the indexer's bounds check; only the
                // first SourceLength bytes are read.
                FArray[CurrentLength + i] = aByteString.FArray[i];
                FLength += 1;
            }
        }

        /// <summary>
        /// Add string to array
        /// </summary>
        /// <param name="aString">Source string</param>
        /// <param name="startindex">Start position in aString</param>
        /// <param name="count">Count of bytes from aString</param>
        public void Add(string aString, int startindex, int count) {
            // Copies chars, not encoded bytes, and each keeps only its low 8 bits.
            Recreate_Array((uint) (FLength + count));
            uint CurrentLength = FLength;
            for (int i = 0; i < count; i++) {
                if (startindex + i >= aString.Length)
                    break;
                FArray[CurrentLength + i] = (byte) aString[startindex + i];
                FLength += 1;
            }
        }

        /// <summary>
        /// Add byte string to array
        /// </summary>
        /// <param name="aByteString">Source byte string</param>
        /// <param name="startindex">Start position in aString</param>
        /// <param name="count">Count of bytes from aString</param>
        public void Add(ByteString aByteString, int startindex, int count) {
            Recreate_Array((uint) (FLength + count));
            uint CurrentLength = FLength;
            uint SourceLength = aByteString.Length;
            for (int i = 0; i < count; i++) {
                // Stops at the source's end because the indexer would throw past its Length.
                if (startindex + i >= SourceLength)
                    break;
                FArray[CurrentLength + i] = aByteString[startindex + i];
                FLength += 1;
            }
        }

        /// <summary>
        /// Returns the specified portion of a array
        /// </summary>
        /// <param name="startindex">Start position in array</param>
        /// <param name="count">Count of bytes to return</param>
        /// <returns>Substring</returns>
        public byte[] SubArray(int startindex, int count) {
            byte[] retvalue = null;
            // A start beyond the content returns null, while a start equal to Length returns an
            // empty array. A count reaching past the end is clamped: length 10 with SubArray(8, 5)
            // returns 2 bytes.
            if (startindex > FLength)
                return retvalue;

            if (startindex + count > FLength) {
                retvalue = new byte[FLength - startindex];
            }
            else {
                retvalue = new byte[count];
            }

            for (int i = 0; i < retvalue.Length; i++) {
                retvalue[i] = FArray[startindex + i];
            }
            return retvalue;
        }

        /// <summary>
        /// Returns the specified portion of a array
        /// </summary>
        /// <param name="startindex">Start position in array</param>
        /// <param name="count">Count of bytes to return</param>
        /// <returns>Substring</returns>
        public string SubString(int startindex, int count) {
            // Unlike SubArray, a start beyond the content yields an empty string. Each byte
            // becomes the char with the same code, U+0000 to U+00FF, rather than text decoded by
            // Encoding.Default as in ToString.
            StringBuilder retvalue = new StringBuilder("");
            if (startindex > FLength)
                return retvalue.ToString();

            uint index = (uint) count;
            if (startindex + count > FLength) {
                index = (uint) (FLength - startindex);
            }

            for (int i = 0; i < index; i++) {
                retvalue.Append((char) FArray[startindex + i]);
            }
            return retvalue.ToString();
        }

        /// <summary>
        /// Returns the specified portion of a array
        /// </summary>
        /// <param name="startindex">Start position in array</param>
        /// <param name="count">Count of bytes to return</param>
        /// <returns>Substring</returns>
        public ByteString SubByteString(int startindex, int count) {
            if (startindex > FLength)
                return null;

            // Capacity is preset to count so the appends below never reallocate.
            ByteString retvalue = new ByteString((uint) count);

            uint index = (uint) count;
            if (startindex + count > FLength) {
                index = (uint) (FLength - startindex);
            }

            for (int i = 0; i < index; i++) {
                retvalue.Add(FArray[startindex + i]);
            }
            return retvalue;
        }

        /// <summary>
        /// Make room for count bytes at startindex, moving the bytes from startindex on behind it
        /// </summary>
        /// <param name="startindex">Position of the room in array</param>
        /// <param name="count">Count of bytes to make room for</param>
        private void Open_Array(int startindex, int count) {
            // A startindex equal to FLength is allowed and opens the room at the end.
            if ((startindex < 0) || (startindex > FLength))
                throw new Exception("invalid index");

            Recreate_Array((uint) (FLength + count));
            // Shifts from the end backwards so overlapping moves don't overwrite bytes not yet
            // moved. With length 5, Open_Array(1, 2) moves bytes 1..4 to 3..6 and sets length 7.
            // The opened gap still holds the old bytes until the caller fills it.
            for (int i = (int) FLength - 1; i >= startindex; i--)
                FArray[i + count] = FArray[i];
            FLength += (uint) count;
        }

        /// <summary>
        /// Insert part of array of bytes to array
        /// </summary>
        /// <param name="aArray">Source array</param>
        /// <param name="startindex1">Position in array to insert at</param>
        /// <param name="startindex2">Start position in aArray</param>
        /// <param name="count">Count of bytes from aArray</param>
        public void Insert(byte[] aArray, int startindex1, int startindex2, int count) {
            // Clamps count to the bytes available after startindex2, and to no less than zero. A
            // 6-byte source with startindex2 4 and count 10 inserts 2 bytes.
            count = Math.Max(0, Math.Min(count, aArray.Length - startindex2));
            Open_Array(startindex1, count);
            for (int i = 0; i < count; i++)
                FArray[startindex1 + i] = aArray[startindex2 + i];
        }

        /// <summary>
        /// Insert part of string to array
        /// </summary>
        /// <param name="aString">Source string</param>
        /// <param name="startindex1">Position in array to insert at</param>
        /// <param name="startindex2">Start position in aString</param>
        /// <param name="count">Count of bytes from aString</param>
        public void Insert(string aString, int startindex1, int startindex2, int count) {
            count = Math.Max(0, Math.Min(count, aString.Length - startindex2));
            Open_Array(startindex1, count);
            for (int i = 0; i < count; i++)
                FArray[startindex1 + i] = (byte) aString[startindex2 + i];
        }

        /// <summary>
        /// Insert byte to array count times
        /// </summary>
        /// <param name="aByte">Source byte</param>
        /// <param name="startindex1">Position in array to insert at</param>
        /// <param name="startindex2">Not used: a byte has no position to start from</param>
        /// <param name="count">Count of bytes to insert</param>
        public void Insert(byte aByte, int startindex1, int startindex2, int count) {
            Open_Array(startindex1, count);
            for (int i = 0; i < count; i++)
                FArray[startindex1 + i] = aByte;
        }

        /// <summary>
        /// Delete content of string
        /// </summary>
        public void Clear() {
            // Keeps the array and its capacity; the old bytes stay in FArray.
            FLength = 0;
        }

        /// <summary>
        /// Compare two objects for equidistance
        /// </summary>
        /// <param name="aByteString">aByteString class</param>
        /// <returns>result</returns>
        public bool IsEqual(ByteString aByteString) {
            if (this.Length != aByteString.Length) {
                return false;
            }

            for (int i = 0; i < Length; i++) {
                if (this[i] != aByteString[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Replace search pattern by new pattern
        /// New and Old patterns must be the same length
        /// </summary>
        /// <param name="search_pattern">Search pattern pattern</param>
        /// <param name="new_pattern">New pattern</param>
        public bool Replace(ByteString search_pattern, ByteString new_pattern) {
            // The replacement is written in place, so both patterns must be the same length. Only
            // the first occurrence changes, and false means the lengths differ or there is no
            // match.
            if (search_pattern.Length != new_pattern.Length) {
                return false;
            }

            int index = this.IndexOf(search_pattern);
            if (index == -1) {
                return false;
            }

            for (int i = 0; i < new_pattern.Length; i++) {
                FArray[index + i] = new_pattern[i];
            }

            return true;
        }

        public void Replace(int index, ByteString new_pattern) {
            // -1 is ignored so an IndexOf result can be passed directly. Writing stops at Length,
            // so the content is never extended.
            if (index == -1) {
                return;
            }

            for (int i = 0; i < new_pattern.Length; i++) {
                if (i + index >= FLength) {
                    return;
                }

                FArray[index + i] = new_pattern[i];
            }
        }

        /// <summary>
        /// Length of array
        /// </summary>
        public uint Length {
            get { return FLength; }
        }

        /// <summary>
        /// Byte value at index
        /// </summary>
        public byte this[int index] {
            get {
                // Bytes between Length and the array size are rejected. The int is compared as
                // long with the uint length, so a negative index passes here and fails on the
                // array access with IndexOutOfRangeException.
                if (index < FLength) {
                    return FArray[index];
                }
                else {
                    throw new Exception("invalid index");
                }
            }
            set {
                if (index < FLength) {
                    FArray[index] = value;
                }
                else {
                    throw new Exception("invalid index");
                }
            }
        }

        /// <summary>
        /// Get bit value of array
        /// </summary>
        /// <param name="Bit_Number">bit number</param>
        /// <returns>0 or 1</returns>
        public byte GetBitValue(uint Bit_Number) {
            // Bit 0 is the lowest bit of byte 0, so bit 10 is in byte 1 with mask 0x04. Bits
            // beyond the content read as 0.
            uint byte_number = Bit_Number / 8;

            if (byte_number >= FLength) {
                return 0;
            }

            byte temp = (byte) (this.FArray[byte_number] & (1 << (int) (Bit_Number % 8)));

            if (temp > 0) {
                temp = 1;
            }

            return temp;
        }

        /// <summary>
        /// Set bit value of array
        /// </summary>
        /// <param name="Bit_Number">bit number</param>
        /// <param name="Bit">New bit value</param>
        public void SetBitValue(uint Bit_Number, byte Bit) {
            // There is no Length check here. A bit in spare capacity is set without changing
            // Length, and one past the array throws IndexOutOfRangeException.
            uint byte_number = Bit_Number / 8;

            // Any nonzero value sets the bit.
            if (Bit > 1) {
                Bit = 1;
            }

            if (Bit > 0) {
                this.FArray[byte_number] = (byte) (this.FArray[byte_number] | (1 << (int) (Bit_Number % 8)));
            }
            else {
                this.FArray[byte_number] = (byte) (this.FArray[byte_number] & ~(1 << (int) (Bit_Number % 8)));
            }
        }

        /// <summary>
        /// Get size of List<ByteString>
        /// </summary>
        /// <param name="aList">List<ByteString></param>
        /// <returns>Size of List<ByteString></returns>
        public static uint SizeOfByteStringList(List<ByteString> aList) {
            // Sums content lengths. An empty list gives 0, and the uint total wraps on overflow in
            // the default unchecked context.
            uint retvalue = 0;
            for (int i = 0; i < aList.Count; i++) {
                retvalue += aList[i].Length;
            }
            return retvalue;
        }
    }
}
