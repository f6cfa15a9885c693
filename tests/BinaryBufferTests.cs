/*
 * Exercises the growable byte buffer. It covers typed reads and writes at offsets, range checks,
 * and text in fixed-width, NUL-ended and length-prefixed forms. It also covers raw blocks,
 * transfer to and from files, streams and other buffers, and hex text. Each test builds its own
 * buffer and checks both the returned values and the exact bytes stored.
 */
using System;
using System.IO;
using System.Text;
using MiscLib;
using MiscLib.BinaryBuffer;
using MiscLib.Conversion;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiscLib.Tests
{
    public class BinaryBufferTests
    {
        [Fact]
        public void NumbersRoundTripLittleEndianAtOffsets()
        {
            // Starts empty; each write past the end grows Size, so fields reaching byte 40 give a
            // Size of 40.
            BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer();
            b.SetInt16(0, -2);
            b.SetUInt16(2, 0xFFFE);
            b.SetInt32(4, 0x01020304);
            b.SetUInt32(8, 0xFFFFFFFE);
            b.SetInt64(12, -3);
            b.SetUInt64(20, 0xFFFFFFFFFFFFFFFE);
            b.SetSingle(28, 1.5f, EndianBitConverter.Little);
            b.SetDouble(32, -2.25, EndianBitConverter.Little);

            Assert.Equal(40, b.Size);
            // The write without a converter stored the least significant byte first, as block
            // 4,3,2,1 shows, and reading with Little gives the same value back.
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, b.GetBlock(4, 4));
            Assert.Equal(-2, b.GetInt16(0));
            Assert.Equal(0xFFFE, b.GetUInt16(2));
            Assert.Equal(0x01020304, b.GetInt32(4, EndianBitConverter.Little));
            Assert.Equal(0xFFFFFFFE, b.GetUInt32(8));
            Assert.Equal(-3, b.GetInt64(12));
            Assert.Equal(0xFFFFFFFFFFFFFFFE, b.GetUInt64(20));
            Assert.Equal(1.5f, b.GetSingle(28));
            Assert.Equal(-2.25, b.GetDouble(32));
        }

        [Fact]
        public void ReadsAndWritesOutsideTheDataThrow()
        {
            BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer(new byte[6]);
            // Reading 4 bytes at offset 4 of a 6-byte buffer overruns by two; the exception
            // records the requested offset and count.
            BufferOutOfRangeException e = Assert.Throws<BufferOutOfRangeException>(() => b.GetInt32(4));
            Assert.Equal(4, e.Offset);
            Assert.Equal(4, e.Count);
            // Reading the byte at Size fails, while writing there appends (see BytesAndBlocks). A
            // write starting at 7 would leave byte 6 unwritten and is refused.
            Assert.Throws<BufferOutOfRangeException>(() => b[6]);
            Assert.Throws<BufferOutOfRangeException>(() => b.SetInt16(7, 1));
            // Bytes 4 to 6 are wanted, and 6 is one past the data.
            Assert.Throws<BufferOutOfRangeException>(() => b.GetString(4, 3));
            Assert.Throws<ArgumentNullException>(() => new BinaryBuffer.BinaryBuffer(null, null));
        }

        [Fact]
        public void MultiByteStringsRoundTrip()
        {
            BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer();
            b.Encoding = Encoding.UTF8;
            long count;

            // Each of these Cyrillic letters takes two UTF-8 bytes, so the six letters give a
            // 12-byte body behind the 4-byte length prefix.
            b.SetVarString(0, "Привет");
            Assert.Equal(12, b.GetInt32(0));
            Assert.Equal("Привет", b.GetVarString(0));

            b.Clear();
            // The 4 text bytes are padded out to the 10-byte field, and reading drops the padding.
            b.SetString(0, "Пр", 10);
            Assert.Equal(10, b.Size);
            Assert.Equal("Пр", b.GetString(0, 10));

            b.Clear();
            b.SetNullString(0, "Пр");
            Assert.Equal("Пр", b.GetNullString(0, out count));
            // Four bytes of text plus the closing NUL make 5 bytes consumed.
            Assert.Equal(5, count);

            b.Clear();
            b.SetNullString(0, "Привет", 4, true);
            // The result "При" takes six UTF-8 bytes, so the limit of 4 cannot be counting bytes
            // here. Three characters plus the NUL fit.
            Assert.Equal("При", b.GetNullString(0, out count));
        }

        [Fact]
        public void StringFieldsPadCutAndEndWithNul()
        {
            BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer();
            b.Encoding = Encoding.ASCII;
            // "abcdef" is cut to the 4-byte field; "xy" is padded with two NULs, which GetString
            // strips again.
            b.SetString(0, "abcdef", 4);
            b.SetString(4, "xy", 4);
            Assert.Equal(Encoding.ASCII.GetBytes("abcdxy\0\0"), b.ToArray());
            Assert.Equal("xy", b.GetString(4, 4));

            b.Clear();
            // Without the flag, all 3 bytes hold text and no NUL is written; with it, the last
            // byte becomes the NUL.
            b.SetNullString(0, "abcdef", 3);
            Assert.Equal(Encoding.ASCII.GetBytes("abc"), b.ToArray());
            b.SetNullString(0, "abcdef", 3, true);
            Assert.Equal(Encoding.ASCII.GetBytes("ab\0"), b.ToArray());
            long count;
            Assert.Equal("ab", b.GetNullString(0, out count));
            Assert.Equal(3, count);
        }

        [Fact]
        public void BytesAndBlocks()
        {
            // The buffer takes 4 bytes from offset 1 of the array, skipping the leading 9.
            BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer(new byte[] { 9, 1, 2, 3, 4 }, 1, 4);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, b.GetRAW());
            b[4] = 5;
            Assert.Equal(5, b.Size);
            // Block requests are cut to the data that exists. From 3 only bytes 4 and 5 remain;
            // from 7 nothing remains, which gives an empty array, not an error.
            Assert.Equal(new byte[] { 4, 5 }, b.GetBlock(3, 10));
            Assert.Empty(b.GetBlock(7, 2));
            byte[] block = new byte[3];
            // The destination has room for only 2 bytes from its index 1, so 2 of the 4 requested
            // are copied and that count is returned.
            Assert.Equal(2, b.GetBlock(0, 4, block, 1));
            Assert.Equal(new byte[] { 0, 1, 2 }, block);
            Assert.Equal(3, b.FindByte(4));
            // The only 1 is at index 0, so a search from 1 finds nothing; 256 does not fit a byte
            // and is rejected.
            Assert.Equal(-1, b.FindByte(1, 1));
            Assert.Throws<ArgumentException>(() => b.FindByte(256));

            b.CacheSize = 8;
            // A request of 8 reads back as 32.
            Assert.Equal(32, b.CacheSize);
            b.CacheSize = 40;
            // Filling 100 bytes from offset 1 grows Size from 5 to 101.
            b.FillBlock(1, 100, 7);
            Assert.Equal(101, b.Size);
            Assert.Equal(7, b[100]);

            b.Clear();
            // Asks for 10 bytes from offset 1 of a 4-byte source, cut to the 3 available; the
            // Little prefix stores that count of 3.
            b.SetVarBlock(0, new byte[] { 1, 2, 3, 4 }, 1, 10, EndianBitConverter.Little);
            Assert.Equal(new byte[] { 3, 0, 0, 0, 2, 3, 4 }, b.ToArray());
            Assert.Equal(new byte[] { 2, 3, 4 }, b.GetVarBlock(0));
            b.SetInt32(0, -1);
            // A prefix of -1 reads as an empty block.
            Assert.Empty(b.GetVarBlock(0));

            b.SetRAW(new byte[] { 8, 8, 8 }, 2);
            // Only the first two array bytes are written at the start. The remaining bytes,
            // including the upper half of the -1 prefix, stay as they were.
            Assert.Equal(new byte[] { 8, 8, 255, 255, 2, 3, 4 }, b.ToArray());
            b.SetBlock(7, new byte[] { 6 });
            Assert.Equal(6, b[7]);
        }

        [Fact]
        public void FilesAndStreams()
        {
            string file = Path.GetTempFileName();
            try
            {
                new BinaryBuffer.BinaryBuffer(new byte[] { 1, 2, 3 }).WriteTo(file);
                BinaryBuffer.BinaryBuffer b = new BinaryBuffer.BinaryBuffer(file);
                Assert.Equal(new byte[] { 1, 2, 3 }, b.ToArray());
                new BinaryBuffer.BinaryBuffer(new byte[] { 4 }).WriteTo(file);
                // ReadFrom replaces the whole content with the file, so three bytes become one.
                b.ReadFrom(file);
                Assert.Equal(new byte[] { 4 }, b.ToArray());
            }
            finally
            {
                File.Delete(file);
            }

            MemoryStream source = new MemoryStream(new byte[] { 5, 6, 7 });
            source.Position = 2;
            // Reads from the stream's start despite Position 2, and leaves the stream closed, as
            // CanRead shows.
            BinaryBuffer.BinaryBuffer s = new BinaryBuffer.BinaryBuffer(source);
            Assert.Equal(new byte[] { 5, 6, 7 }, s.ToArray());
            Assert.False(source.CanRead);

            MemoryStream target = new MemoryStream();
            s.WriteTo(target);
            Assert.Equal(new byte[] { 5, 6, 7 }, target.ToArray());
            s.ReadFrom(new MemoryStream(new byte[] { 8, 9 }));
            Assert.Equal(new byte[] { 8, 9 }, s.ToArray());

            BinaryBuffer.BinaryBuffer d = new BinaryBuffer.BinaryBuffer(new byte[] { 0, 0, 0 });
            // Writing at offset 2 of the 3-byte target overwrites one byte and appends the other.
            s.WriteTo(d, 2);
            Assert.Equal(new byte[] { 0, 0, 8, 9 }, d.ToArray());
            // From offset 1 of the 2-byte source only one byte exists, so of the five asked for
            // just the 9 is copied, appended at target offset 4.
            s.WriteTo(d, 1, 5, 4);
            Assert.Equal(new byte[] { 0, 0, 8, 9, 9 }, d.ToArray());
            // Target offset 6 lies past the 5-byte target's end, and a source offset of 3 lies
            // past the 2-byte source.
            Assert.Throws<BufferOutOfRangeException>(() => s.WriteTo(d, 6));
            Assert.Throws<BufferOutOfRangeException>(() => s.WriteTo(d, 3, 1, 0));
        }

        [Fact]
        public void HexText()
        {
            // Spaces are skipped and case is ignored on input. Output is upper case with a space
            // after every byte, the last included, and ToString uses the same form. An odd digit
            // count is rejected.
            Assert.Equal(new byte[] { 0x0A, 0x1B, 0xFF }, ByteArrayConvert.HexStringToByteArray("0A 1bFF"));
            Assert.Equal("0A 1B FF ", ByteArrayConvert.ByteArrayToHexString(new byte[] { 0x0A, 0x1B, 0xFF }));
            Assert.Equal("00 7F ", new BinaryBuffer.BinaryBuffer(new byte[] { 0, 0x7F }).ToString());
            Assert.Throws<ArgumentOutOfRangeException>(() => ByteArrayConvert.HexStringToByteArray("0A1"));
        }
    }
}
