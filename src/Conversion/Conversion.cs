/*
 * Gives the EndianBitConverter base its little-endian byte order. CopyBytesImpl stores the lowest
 * byte first. FromBytes rebuilds a value from the last byte backwards, so the bytes {0x34, 0x12}
 * read back as 0x1234.
 */
namespace MiscLib.Conversion
{
    public enum Endianness
    {
        LittleEndian = 0,
        BigEndian = 1,
    }

    public sealed class LittleEndianBitConverter : EndianBitConverter
    {
        public sealed override bool IsLittleEndian()
        {
            return true;
        }

        public sealed override Endianness Endianness
        {
            get { return Endianness.LittleEndian; }
        }

        protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
        {
            for (int i=0; i < bytes; i++)
            {
                buffer[i+index] = (byte)(value & 0xff);
                value >>= 8;
            }
        }

        protected override long FromBytes(byte[] buffer, int startIndex, int bytesToConvert)
        {
            long ret=0;
            for (int i=0; i < bytesToConvert; i++)
            {
                // Each step shifts the value left and adds the next byte, going from high to low.
                ret = (ret << 8) | buffer[startIndex+bytesToConvert-1-i];
            }
            return ret;
        }
    }
}
