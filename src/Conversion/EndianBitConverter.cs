/*
 * Turns integers and floating-point values into fixed-width byte runs and back, with the byte
 * order supplied by a derived class through CopyBytesImpl and FromBytes. Each public reader asks
 * FromBytes for 2, 4 or 8 bytes and narrows the long it returns. Each writer widens its value to
 * long and passes the width to CopyBytesImpl. Floating-point values travel as their raw bit
 * patterns through the integer paths.
 */
using System;

namespace MiscLib.Conversion
{
    /// <summary>
    /// Converts numbers to and from bytes in one byte order, which the derived class fixes;
    /// signed results are cast from the unsigned value FromBytes gives.
    /// </summary>
    public abstract class EndianBitConverter
    {
        /// <summary>
        /// One shared little-endian instance, which callers pass wherever a converter argument is
        /// taken, as the tests do.
        /// </summary>
        public static readonly LittleEndianBitConverter Little = new LittleEndianBitConverter();

        public abstract bool IsLittleEndian();

        public abstract Endianness Endianness { get; }

        protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

        /// <summary>
        /// Reads bytesToConvert bytes from startIndex into a long; for 8 bytes the long carries the
        /// whole bit pattern.
        /// </summary>
        protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);

        public short ToInt16(byte[] value, int startIndex)
        {
            // The narrowing cast keeps the low 16 bits, so two 0xFF bytes read as -1 here and as
            // 65535 in ToUInt16.
            return (short)FromBytes(value, startIndex, 2);
        }

        public ushort ToUInt16(byte[] value, int startIndex)
        {
            return (ushort)FromBytes(value, startIndex, 2);
        }

        public int ToInt32(byte[] value, int startIndex)
        {
            return (int)FromBytes(value, startIndex, 4);
        }

        public uint ToUInt32(byte[] value, int startIndex)
        {
            return (uint)FromBytes(value, startIndex, 4);
        }

        public long ToInt64(byte[] value, int startIndex)
        {
            return FromBytes(value, startIndex, 8);
        }

        public ulong ToUInt64(byte[] value, int startIndex)
        {
            // Reinterprets the 64-bit pattern, so eight 0xFF bytes give ulong.MaxValue rather than
            // an overflow error.
            return (ulong)FromBytes(value, startIndex, 8);
        }

        public float ToSingle(byte[] value, int startIndex)
        {
            // Reads the 4 bytes in this converter's order as an int, then reinterprets the int's
            // bits as a float via the platform BitConverter; bytes 00 00 80 3F in little order
            // give 0x3F800000, which is 1.0f.
            return BitConverter.ToSingle(BitConverter.GetBytes(ToInt32(value, startIndex)), 0);
        }

        public double ToDouble(byte[] value, int startIndex)
        {
            // The 64-bit pattern becomes the double's bits directly, with no byte array in
            // between.
            return BitConverter.Int64BitsToDouble(ToInt64(value, startIndex));
        }

        public void CopyBytes(short value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 2, buffer, index);
        }

        public void CopyBytes(ushort value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 2, buffer, index);
        }

        public void CopyBytes(int value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 4, buffer, index);
        }

        public void CopyBytes(uint value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 4, buffer, index);
        }

        public void CopyBytes(long value, byte[] buffer, int index)
        {
            CopyBytesImpl(value, 8, buffer, index);
        }

        public void CopyBytes(ulong value, byte[] buffer, int index)
        {
            // The cast keeps the bits unchanged: 0xFFFFFFFFFFFFFFFE becomes -2 and is written as
            // the same eight bytes.
            CopyBytesImpl((long)value, 8, buffer, index);
        }

        public void CopyBytes(float value, byte[] buffer, int index)
        {
            // The float's bit pattern is taken as an int and written through the 4-byte path, so
            // 1.0f is written as 0x3F800000.
            CopyBytes(BitConverter.ToInt32(BitConverter.GetBytes(value), 0), buffer, index);
        }

        public void CopyBytes(double value, byte[] buffer, int index)
        {
            CopyBytesImpl(BitConverter.DoubleToInt64Bits(value), 8, buffer, index);
        }
    }
}
