using System;
using System.Text;

namespace MiscLib
{
	public class ByteArrayConvert
	{
		public static byte[] HexStringToByteArray(string s)
		{
			// Spaces are removed so the spaced output of ByteArrayToHexString parses back: "0A FF"
			// gives { 0x0A, 0xFF }.
			s = s.Replace(" ", "");
			byte[] buffer = new byte[s.Length / 2];
			for (int i = 0; i < s.Length; i += 2) {
				buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
			}
			return buffer;
		}
		
		public static string ByteArrayToHexString(byte[] data)
		{
			StringBuilder stringBuilder = new StringBuilder(data.Length * 3);
			foreach (byte num in data)
				stringBuilder.Append(Convert.ToString(num, 16).PadLeft(2, '0').PadRight(3, ' '));
			return stringBuilder.ToString().ToUpper();
		}
	}
}
