/*
 * Checks the shared little-endian converter: writes at an offset, all-ones reads at each width,
 * and float bit patterns. Also checks the NSF2K conversions between second counts and dates
 * counted from the start of 2000.
 */
using System;
using MiscLib;
using MiscLib.Conversion;
using Xunit;

namespace MiscLib.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void LittleEndianConverter()
        {
            EndianBitConverter c = EndianBitConverter.Little;
            Assert.True(c.IsLittleEndian());
            Assert.Equal(Endianness.LittleEndian, c.Endianness);

            byte[] bytes = new byte[4];
            c.CopyBytes((short)0x1234, bytes, 1);
            // 0x1234 lands at indexes 1 and 2, low byte first; the neighbouring bytes stay zero.
            Assert.Equal(new byte[] { 0, 0x34, 0x12, 0 }, bytes);
            Assert.Equal(0x1234, c.ToInt16(bytes, 1));

            byte[] ones = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            Assert.Equal(-1, c.ToInt16(ones, 0));
            Assert.Equal(ushort.MaxValue, c.ToUInt16(ones, 0));
            Assert.Equal(-1, c.ToInt32(ones, 0));
            Assert.Equal(uint.MaxValue, c.ToUInt32(ones, 0));
            Assert.Equal(-1, c.ToInt64(ones, 0));
            Assert.Equal(ulong.MaxValue, c.ToUInt64(ones, 0));

            c.CopyBytes(1.0f, bytes, 0);
            Assert.Equal(new byte[] { 0, 0, 0x80, 0x3F }, bytes);
            Assert.Equal(1.0f, c.ToSingle(bytes, 0));
        }

        [Fact]
        public void Nsf2kSecondsSince2000()
        {
            DateTime y2k = new DateTime(2000, 1, 1);
            // (2, 1) gives 1 * 65536 + 2 = 65538 seconds, so the second argument is the high half.
            // Each -1 counts as 65535.
            Assert.Equal(y2k.AddSeconds(65538), NSF2K.IntInt2DateTime(2, 1));
            Assert.Equal(y2k.AddSeconds(65535.0 * 65536 + 65535), NSF2K.IntInt2DateTime(-1, -1));
            Assert.Equal(y2k.AddSeconds(90.5), NSF2K.NSF2K2DateTime(90.5));
            // The fraction is dropped: 90.9 seconds give 90.
            Assert.Equal(90u, NSF2K.DateTime2NSF2K(y2k.AddSeconds(90.9)));
        }
    }
}
