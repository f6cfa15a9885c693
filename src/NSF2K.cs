using System;

namespace MiscLib
{
    public class NSF2K
    {
        /// <summary>
        /// 01.01.2000 00:00:00
        /// </summary>
        public static readonly DateTime Year2000 = new DateTime(2000, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Преобразует время из двух int'ов в DateTime
        /// </summary>
        public static DateTime IntInt2DateTime(short Lo, short Hi)
        {
            double utime = 0;

            // Each short is read as an unsigned 16-bit half, so -1 counts as 65535; Hi=1 and Lo=-1
            // give 1*65536+65535 = 131071 seconds after Year2000.
            if (Hi < 0)
                utime += 65536 + Hi;
            else
                utime += Hi;

            utime *= 65536;

            if (Lo < 0)
                utime += 65536 + Lo;
            else
                utime += Lo;

            // The seconds are held in a double, so the largest combined value, 65535*65536+65535,
            // fits without integer overflow.
            return Year2000.AddSeconds(utime);
        }

        /// <summary>
        /// Преобразует время из слитного double в DateTime
        /// </summary>
        public static DateTime NSF2K2DateTime(double scttime)
        {
            return Year2000.AddSeconds(scttime);
        }

        public static UInt32 DateTime2NSF2K(DateTime date)
        {
            // Fractional seconds are floored away, so 1.9 seconds past Year2000 yields 1.
            return (UInt32)Math.Floor(date.Subtract(NSF2K.Year2000).TotalSeconds);
        }
    }
}
