/*
 * Keeps a growable block of bytes in a MemoryStream and reads or writes bytes, integers,
 * floating-point values, blocks and strings at explicit offsets. Multi-byte values pass through
 * the shared cache array: setters have the converter fill its first bytes and WriteInternal copies
 * them into the stream, while getters have ReadInternal fill it from the stream and the converter
 * then decodes it. Each read or write sets the stream position first, so no call depends on where
 * an earlier one left it. Typed setters accept offsets from 0 up to Size, so writing at Size
 * appends, while reads past the end throw BufferOutOfRangeException. Contents can be loaded from
 * or saved to streams, files or another instance.
 */
using System;
using System.IO;
using System.Text;
using MiscLib.Conversion;

namespace MiscLib.BinaryBuffer
{
    /// <summary>
    /// Owns its MemoryStream and closes it in Dispose, after which the instance cannot be used.
    /// </summary>
    public class BinaryBuffer: IDisposable
    {
        /// <summary>
        /// Lower bound for CacheSize; 32 bytes is well above the 8 bytes the widest typed value
        /// needs.
        /// </summary>
        protected const int MinCacheSize = 32;
        /// <summary>
        /// Holds all the data; Size is its length.
        /// </summary>
        private readonly MemoryStream stream;
        /// <summary>
        /// Byte order used by every overload that takes no converter argument.
        /// </summary>
        private EndianBitConverter converter;
        /// <summary>
        /// Used by every string method, including the byte count that SetVarString writes.
        /// </summary>
        private System.Text.Encoding encoding = System.Text.Encoding.Default;
        /// <summary>
        /// Scratch cache shared by the typed accessors, FillBlock and the ranged WriteTo, so each
        /// such call overwrites it; its length is the chunk size for FillBlock and WriteTo.
        /// </summary>
        private byte[] buffer = new byte[MinCacheSize];

        /// <summary>
        /// Starts empty and little-endian.
        /// </summary>
        public BinaryBuffer() : this(null, EndianBitConverter.Little) {}
        public BinaryBuffer(byte[] buffer) : this(buffer, EndianBitConverter.Little) {}
        /// <summary>
        /// A null array gives a count of 0, so nothing is copied.
        /// </summary>
        public BinaryBuffer(byte[] buffer, EndianBitConverter converter) :
            this(buffer, 0, buffer == null ? 0 : buffer.Length, converter) {}
        public BinaryBuffer(byte[] buffer, int offset, int count) :
            this(buffer, offset, count, EndianBitConverter.Little) {}
        /// <summary>
        /// Copies the given range into a new stream and rejects a null converter;
        /// MemoryStream.Write copies, so later changes to the caller's array do not reach this
        /// buffer.
        /// </summary>
        public BinaryBuffer(byte[] buffer, int offset, int count, EndianBitConverter converter)
        {
            if (converter == null)
                throw new ArgumentNullException("converter");
            stream = new MemoryStream();
            this.converter = converter;
            if (buffer != null)
                stream.Write(buffer, offset, count);
        }
        /// <summary>
        /// Loads the whole source from position 0 through ReadFrom, so the source must support
        /// Position and Length; it is closed even if reading throws.
        /// </summary>
        public BinaryBuffer(Stream Stream) : this(null, EndianBitConverter.Little)
        {
            try
            {
                ReadFrom(Stream);
            }
            finally
            {
                Stream.Close();
            }
        }
        /// <summary>
        /// Opens the file read-only with shared reading and hands it to the stream constructor,
        /// which closes it.
        /// </summary>
        public BinaryBuffer(String FileName) : this(new FileStream(FileName, FileMode.Open,
            FileAccess.Read, FileShare.Read)) {}

        /// <summary>
        /// Setting a smaller value truncates the data and a larger one extends it.
        /// </summary>
        public long Size
        {
            get { return stream.Length; }
            set { stream.SetLength(value); }
        }

        /// <summary>
        /// Values below MinCacheSize or equal to the current length are ignored; Array.Resize keeps
        /// the existing bytes up to the new length.
        /// </summary>
        public int CacheSize
        {
            get { return buffer.Length; }
            set {
                if ((value >= MinCacheSize) && (value != buffer.Length))
                     Array.Resize<byte>(ref buffer, value);
            }
        }

        /// <summary>
        /// Changing this changes the byte order of every later call that does not pass its own
        /// converter.
        /// </summary>
        public EndianBitConverter Converter
        {
            get { return converter; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("converter");
                converter = value;
            }
        }

        public System.Text.Encoding Encoding
        {
            get { return encoding; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("encoding");
                encoding = value;
            }
        }

        /// <summary>
        /// Reads accept 0 to Size-1, but writes accept 0 to Size, where index equal to Size appends
        /// one byte; for example, with Size 10, setting this[10] makes Size 11.
        /// </summary>
        public byte this[long index]
        {
            get {
                if ((index >= 0) && (index < Size))
                {
                    stream.Position = index;
                    // The range check rules out ReadByte's -1 end marker, so the cast only narrows
                    // a real byte.
                    return unchecked((byte)(stream.ReadByte() & 0xff));
                }
                throw new BufferOutOfRangeException(index, 1);
            }
            set {
                if ((index >= 0) && (index <= Size))
                {
                    stream.Position = index;
                    stream.WriteByte(value);
                }
                else throw new BufferOutOfRangeException(index, 1);
            }
        }
        
        /// <summary>
        /// Removes all data but keeps the converter, encoding and cache.
        /// </summary>
        public void Clear()
        {
            Size = 0;
            stream.Position = stream.Length;
        }

        /// <summary>
        /// Fills the first count cache bytes from offset; a short read at the end throws, and count
        /// must not exceed CacheSize.
        /// </summary>
        protected void ReadInternal(long offset, int count)
        {
            stream.Position = offset;
            if (stream.Read(buffer, 0, count) != count)
            {
                throw new BufferOutOfRangeException(offset, count);
            }
        }
        /// <summary>
        /// Offset may equal Size (append) but not exceed it, so no gap is left; the write may grow
        /// Size.
        /// </summary>
        protected void WriteInternal(long offset, int count)
        {
            if ((offset >= 0) && (offset <= stream.Length))
            {
                stream.Position = offset;
                stream.Write(buffer, 0, count);
            }
            else throw new BufferOutOfRangeException(offset, 0);
        }

        public byte GetByte(long offset)
        {
            return this[offset];
        }
        public void SetByte(long offset, byte value)
        {
            this[offset] = value;
        }

        /// <summary>
        /// Each numeric type follows this pattern: the short overload uses the Converter property
        /// and the long one takes a converter for a single call without changing the default.
        /// </summary>
        public ushort GetUInt16(long offset)
        {
            return GetUInt16(offset, Converter);
        }
        public ushort GetUInt16(long offset, EndianBitConverter converter)
        {
            // The cache must be filled before the converter reads its first two bytes.
            ReadInternal(offset, 2);
            return converter.ToUInt16(buffer, 0);
        }
        public void SetUInt16(long offset, ushort value)
        {
            SetUInt16(offset, value, Converter);
        }
        public void SetUInt16(long offset, ushort value, EndianBitConverter converter)
        {
            // The converter encodes into the cache first, then WriteInternal copies those bytes,
            // so the order of the two steps matters.
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 2);
        }

        public short GetInt16(long offset)
        {
            return GetInt16(offset, Converter);
        }
        public short GetInt16(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 2);
            return converter.ToInt16(buffer, 0);
        }
        public void SetInt16(long offset, short value)
        {
            SetInt16(offset, value, Converter);
        }
        public void SetInt16(long offset, short value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 2);
        }

        public UInt32 GetUInt32(long offset)
        {
            return GetUInt32(offset, Converter);
        }
        public UInt32 GetUInt32(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 4);
            return converter.ToUInt32(buffer, 0);
        }
        public void SetUInt32(long offset, uint value)
        {
            SetUInt32(offset, value, Converter);
        }
        public void SetUInt32(long offset, uint value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 4);
        }

        public int GetInt32(long offset)
        {
            return GetInt32(offset, Converter);
        }
        public int GetInt32(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 4);
            return converter.ToInt32(buffer, 0);
        }
        public void SetInt32(long offset, int value)
        {
            SetInt32(offset, value, Converter);
        }
        public void SetInt32(long offset, int value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 4);
        }

        public UInt64 GetUInt64(long offset)
        {
            return GetUInt64(offset, Converter);
        }
        public UInt64 GetUInt64(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 8);
            return converter.ToUInt64(buffer, 0);
        }
        public void SetUInt64(long offset, ulong value)
        {
            SetUInt64(offset, value, Converter);
        }
        public void SetUInt64(long offset, ulong value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 8);
        }

        public long GetInt64(long offset)
        {
            return GetInt64(offset, Converter);
        }
        public long GetInt64(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 8);
            return converter.ToInt64(buffer, 0);
        }
        public void SetInt64(long offset, long value)
        {
            SetInt64(offset, value, Converter);
        }
        public void SetInt64(long offset, long value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 8);
        }

        /// <summary>
        /// Singles use four cache bytes, doubles eight, the same as the 32- and 64-bit integers.
        /// </summary>
        public float GetSingle(long offset)
        {
            return GetSingle(offset, Converter);
        }
        public float GetSingle(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 4);
            return converter.ToSingle(buffer, 0);
        }
        public void SetSingle(long offset, float value)
        {
            SetSingle(offset, value, Converter);
        }
        public void SetSingle(long offset, float value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 4);
        }

        public double GetDouble(long offset)
        {
            return GetDouble(offset, Converter);
        }
        public double GetDouble(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 8);
            return converter.ToDouble(buffer, 0);
        }
        public void SetDouble(long offset, double value)
        {
            SetDouble(offset, value, Converter);
        }
        public void SetDouble(long offset, double value, EndianBitConverter converter)
        {
            converter.CopyBytes(value, buffer, 0);
            WriteInternal(offset, 8);
        }

        /// <summary>
        /// Clamps count to the bytes left after offset; with Size 10, offset 6 and count 8 it
        /// returns 4 bytes, and an offset at or past the end or a negative count gives an empty
        /// array.
        /// </summary>
        public byte[] GetBlock(long offset, int count)
        {
            count = (int)Math.Max(0, Math.Min(count, Size - offset));
            byte[] result = new byte[count];
            if (count > 0)
            {
                stream.Position = offset;
                stream.Read(result, 0, count);
            }
            return result;
        }
        /// <summary>
        /// Also clamps to the space left in block and returns the bytes copied; with Size 100,
        /// offset 90, count 50, a block of 16 bytes and blockOffset 10, min(10, 50) is 10, then
        /// min(10, 6) gives 6.
        /// </summary>
        public int GetBlock(long offset, int count, byte[] block, int blockOffset)
        {
            if (block == null)
                return 0;
            count = (int)Math.Max(0, Math.Min(Math.Min(Size-offset, count), block.Length - blockOffset));
            if (count > 0)
            {
                stream.Position = offset;
                stream.Read(block, blockOffset, count);
            }
            return count;
        }
        public void SetBlock(long offset, byte[] block)
        {
            if (block != null)
                SetBlock(offset, block, 0, block.Length);
        }
        /// <summary>
        /// The position is set before the null check, so a null block leaves the data unchanged.
        /// </summary>
        public void SetBlock(long offset, byte[] block, int blockOffset, int blockCount)
        {
            stream.Position = offset;
            if (block != null)
                stream.Write(block, blockOffset, blockCount);
        }

        /// <summary>
        /// A variable block is a 4-byte length prefix in the converter's byte order followed by
        /// that many bytes.
        /// </summary>
        public byte[] GetVarBlock(long offset)
        {
            return GetVarBlock(offset, Converter);
        }
        public byte[] GetVarBlock(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 4);
            // A negative prefix is read as an empty block.
            int count = Math.Max(0, converter.ToInt32(buffer, 0));
            byte[] result=new byte[count];
            if (count > 0)
            {
                stream.Position = offset + 4;
                // Data shorter than the prefix says throws with the offset just after the prefix.
                if (stream.Read(result, 0, count) != count)
                    throw new BufferOutOfRangeException(offset + 4, count);
            }
            return result;
        }
        public void SetVarBlock(long offset, byte[] block)
        {
            SetVarBlock(offset, block, Converter);
        }
        public void SetVarBlock(long offset, byte[] block, EndianBitConverter converter)
        {
            SetVarBlock(offset, block, 0, block.Length, converter);
        }
        public void SetVarBlock(long offset, byte[] block, int blockOffset, int blockCount, EndianBitConverter converter)
        {
            // Clamps to the bytes available; a 10-byte block with blockOffset 4 and blockCount 20
            // gives 6.
            int count = Math.Max(0, Math.Min(block.Length-blockOffset, blockCount));
            converter.CopyBytes(count, buffer, 0);
            // The prefix goes through WriteInternal, so offset must be at most Size; the data then
            // follows at offset + 4.
            WriteInternal(offset, 4);
            if (count > 0)
            {
                stream.Position = offset + 4;
                stream.Write(block, blockOffset, count);
            }
        }

        /// <summary>
        /// Fills the whole cache with value, then writes it in cache-sized chunks; with a 32-byte
        /// cache and count 70 it writes 32, 32 and 6 bytes, and a count of zero or less writes
        /// nothing.
        /// </summary>
        public void FillBlock(long offset, long count, byte value)
        {
            stream.Position = offset;
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = value;
            while (count > 0)
            {
                if (count > buffer.Length)
                    stream.Write(buffer, 0, buffer.Length);
                else stream.Write(buffer, 0, (int)count);
                count -= buffer.Length;
            }
        }

        /// <summary>
        /// The cast to int limits this to data sizes that fit in an int.
        /// </summary>
        public byte[] GetRAW()
        {
            return GetBlock(0, (int)Size);
        }
        /// <summary>
        /// Writes from offset 0 but does not truncate, so older bytes past the end of RAW stay.
        /// </summary>
        public void SetRAW(byte[] RAW)
        {
            SetBlock(0, RAW);
        }
        /// <summary>
        /// Size here is the number of RAW bytes to write, not the Size property.
        /// </summary>
        public void SetRAW(byte[] RAW, int Size)
        {
            SetBlock(0, RAW, 0, Size);
        }

        /// <summary>
        /// Reads exactly count bytes, decodes them with Encoding and cuts at the first NUL
        /// character, so the bytes "AB\0C" give "AB"; fewer than count bytes available throws.
        /// </summary>
        public string GetString(long offset, int count)
        {
            byte[] block=new byte[count];
            stream.Position = offset;
            if (stream.Read(block, 0, count) == count)
            {
                string result = Encoding.GetString(block);
                int idx = result.IndexOf('\0');
                if (idx >= 0)
                    result = result.Remove(idx);
                return result;
            }
            else throw new BufferOutOfRangeException(offset, count);
        }
        /// <summary>
        /// The field width is the character count of value.
        /// </summary>
        public void SetString(long offset, string value)
        {
            SetString(offset, value, value.Length);
        }
        /// <summary>
        /// Writes a fixed-width field of count bytes, zero-padded after the text, which is cut to
        /// count characters.
        /// </summary>
        public void SetString(long offset, string value, int count)
        {
            // The cut is by characters; if the encoded bytes outnumber count, FillBlock gets a
            // negative count and writes no padding.
            if (value.Length > count)
                value = value.Remove(count);
            byte[] block = Encoding.GetBytes(value);
            // An empty string skips the write, and the field is then all zeros.
            if (value.Length > 0)
            {
                stream.Position = offset;
                stream.Write(block, 0, block.Length);
            }
            // The padding starts after the bytes written and fills the field up to count bytes.
            FillBlock(offset + block.Length, count - block.Length, 0);
        }

        /// <summary>
        /// A variable string is a 4-byte byte-count prefix followed by the encoded text.
        /// </summary>
        public string GetVarString(long offset)
        {
            return GetVarString(offset, Converter);
        }
        public string GetVarString(long offset, EndianBitConverter converter)
        {
            ReadInternal(offset, 4);
            int count = converter.ToInt32(buffer, 0);
            return GetString(offset+4, count);
        }
        public void SetVarString(long offset, string value)
        {
            SetVarString(offset, value, Converter);
        }
        public void SetVarString(long offset, string value, EndianBitConverter converter)
        {
            // The prefix holds the byte count, which GetVarString reads back.
            converter.CopyBytes(Encoding.GetByteCount(value), buffer, 0);
            WriteInternal(offset, 4);
            SetString(offset+4, value);
        }

        /// <summary>
        /// Scans to the first zero byte or the end; count returns the bytes including the
        /// terminator, so "Hi\0" at offset 0 stops the scan at 2 and gives 2 + 1 = 3 and "Hi". With
        /// no zero before the end, count is one more than the bytes left, and GetString throws.
        /// </summary>
        public string GetNullString(long offset, out long count)
        {
            count = offset;
            while ((count < Size) && (GetByte(count) != 0))
                count++;
            count -= offset;
            count++;
            return GetString(offset, (int)count);
        }
        /// <summary>
        /// No length limit, and a terminator is always written.
        /// </summary>
        public void SetNullString(long offset, string value)
        {
            SetNullString(offset, value, Int32.MaxValue, true);
        }
        /// <summary>
        /// Text at or beyond maxLength characters is cut with no terminator.
        /// </summary>
        public void SetNullString(long offset, string value, int maxLength)
        {
            SetNullString(offset, value, maxLength, false);
        }
        /// <summary>
        /// Shorter text gets a zero byte after its encoded bytes; longer text is cut to maxLength
        /// characters, and forceNullChar writes the zero where the last kept character starts, so
        /// "HELLO" with maxLength 4 gives "HEL\0" forced and "HELL" otherwise.
        /// </summary>
        public void SetNullString(long offset, string value, int maxLength, bool forceNullChar)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.Length < maxLength)
            {
                SetString(offset, value);
                SetByte(offset+Encoding.GetByteCount(value), 0);
            }
            else
            {
                SetString(offset, value.Substring(0, maxLength));
                if (forceNullChar)
                    SetByte(offset+Encoding.GetByteCount(value.Substring(0, maxLength-1)), 0);
            }
        }

        /// <summary>
        /// Replaces the contents with the whole source, copied in 4096-byte chunks from position 0;
        /// the source's position moves and it is left open.
        /// </summary>
        public void ReadFrom(Stream stream)
        {
            Clear();
            stream.Position = 0;
            byte[] data = new byte[4096];
            while (stream.Position < stream.Length)
            {
                int count = (int)Math.Min(data.Length, stream.Length - stream.Position);
                stream.Read(data, 0, count);
                this.stream.Write(data, 0, count);
            }
        }
        /// <summary>
        /// The file is closed in the finally block even if reading throws.
        /// </summary>
        public void ReadFrom(string FileName)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                ReadFrom(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }
        /// <summary>
        /// FileMode.Create replaces an existing file.
        /// </summary>
        public void WriteTo(string FileName)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                WriteTo(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }
            }
        }
        /// <summary>
        /// MemoryStream.WriteTo writes the full contents whatever the current position is.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            this.stream.WriteTo(stream);
        }
        /// <summary>
        /// Copies all contents into the target starting at destOffset, overwriting and possibly
        /// growing it; destOffset must not exceed the target's Size.
        /// </summary>
        public void WriteTo(BinaryBuffer buffer, long destOffset)
        {
            if (buffer.Size >= destOffset)
            {
                buffer.stream.Position = destOffset;
                stream.WriteTo(buffer.stream);
            }
            else throw new BufferOutOfRangeException(destOffset, 0);
        }
        /// <summary>
        /// Clamps the source range like GetBlock and copies it in cache-sized chunks; with a
        /// 32-byte cache and 40 bytes to copy it writes 32 then 8, and this instance's cache is
        /// overwritten.
        /// </summary>
        public void WriteTo(BinaryBuffer buffer, long sourceOffset, int sourceCount, long destOffset)
        {
            if ((sourceOffset < 0) || (sourceOffset > Size))
                throw new BufferOutOfRangeException(sourceOffset, sourceCount);
            sourceCount = (int)Math.Max(0, Math.Min(Size - sourceOffset, sourceCount));
            if (buffer.Size >= destOffset)
            {
                buffer.stream.Position = destOffset;
                stream.Position = sourceOffset;
                while (sourceCount > 0)
                {
                    stream.Read(this.buffer, 0, this.buffer.Length);
                    if (sourceCount > this.buffer.Length)
                        buffer.stream.Write(this.buffer, 0, this.buffer.Length);
                    else buffer.stream.Write(this.buffer, 0, sourceCount);
                    sourceCount -= this.buffer.Length;
                }
            }
            else throw new BufferOutOfRangeException(destOffset, 0);
        }

        public override String ToString()
        {
            return MiscLib.ByteArrayConvert.ByteArrayToHexString(ToArray());
        }

        /// <summary>
        /// MemoryStream.ToArray returns a new array, so changing it does not touch the buffer.
        /// </summary>
        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        public void Dispose()
        {
            stream.Close();
        }

        public long FindByte(int value)
        {
            return FindByte(value, 0);
        }
        /// <summary>
        /// Scans from startOffset with ReadByte, whose -1 at the end stops the loop; Position - 1
        /// is used because ReadByte has already moved past the match, and -1 means not found.
        /// </summary>
        public long FindByte(int value, long startOffset)
        {
            if ((value < 0) || (value > 255))
                throw new ArgumentException("Incorrect value.");
            stream.Position = startOffset;
            int data = stream.ReadByte();
            while ((data >= 0) && (data != value))
            {
                data = stream.ReadByte();
            }
            if (data == value) return stream.Position - 1;
            else return -1;
        }
    }

    /// <summary>
    /// Carries the offset and count of a failed access; bad write offsets report a count of 0.
    /// </summary>
    public class BufferOutOfRangeException: Exception
    {
        private readonly long offset;
        private readonly long count;
        protected static string GetMessage(long offset, long count)
        {
            return String.Format("BinaryBuffer out of range [offset={0}, count={1}] exception", offset, count);
        }
        public BufferOutOfRangeException(long offset, long count) : base(GetMessage(offset, count))
        {
            this.offset = offset;
            this.count = count;
        }
        public BufferOutOfRangeException(long offset, long count, Exception innerException)
            : base(GetMessage(offset, count), innerException)
        {
            this.offset = offset;
            this.count = count;
        }
        public long Offset
        {
            get { return offset; }
        }
        public long Count
        {
            get { return count; }
        }
    }
}
