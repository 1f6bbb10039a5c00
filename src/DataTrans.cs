/*
 * Formats seconds as clock text and builds EXIF RATIONAL byte arrays from doubles. The public
 * methods work out numerators and denominators, and the private GetRational packs each pair into 8
 * bytes.
 */
using System;

namespace MPlayer_FormVer
{
    /// <summary>
    /// 値の変換
    /// </summary>
    public static class DataTrans
    {
        #region public methods

        /// <summary>
        /// 秒を "HH:mm:ss" の文字列にする（1秒未満は切り捨て）
        /// </summary>
        public static string ToTimeString(double seconds)
        {
            // Negative input becomes 0, and hours do not wrap. For example, 3725.9 gives
            // "01:02:05" and 90000 gives "25:00:00".
            long total = (long)Math.Floor(Math.Max(0d, seconds));
            return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, (total / 60) % 60, total % 60);
        }

        /// <summary>
        /// 値を下限・上限の範囲に収める
        /// </summary>
        public static double UlBound(double v, double lower, double upper)
        {
            return Math.Max(lower, Math.Min(upper, v));
        }

        /// <summary>
        /// EXIF の RATIONAL（分子 uint32、分母 uint32、リトルエンディアン）にする。分母は 100
        /// </summary>
        public static byte[] GetRational(double v)
        {
            // Negative input becomes 0. For example, 12.34 becomes 1234/100.
            return GetRational((uint)Math.Round(Math.Max(0d, v) * 100d), 100u);
        }

        /// <summary>
        /// 度を EXIF の度・分・秒（RATIONAL 3つ）にする。秒は 1/100 秒まで
        /// </summary>
        public static byte[] Degree2DmsRational(double deg)
        {
            // The sign is dropped. Example: 35.652057 becomes 12834741 hundredths of a second,
            // which splits into 35 degrees, 39 minutes and 741/100 = 7.41 seconds.
            long hundredths = (long)Math.Round(Math.Abs(deg) * 3600d * 100d);
            byte[] bytes = new byte[24];
            GetRational((uint)(hundredths / 360000L), 1u).CopyTo(bytes, 0);
            GetRational((uint)(hundredths % 360000L / 6000L), 1u).CopyTo(bytes, 8);
            GetRational((uint)(hundredths % 6000L), 100u).CopyTo(bytes, 16);
            return bytes;
        }

        #endregion

        #region private methods

        /// <summary>
        /// 分子・分母をリトルエンディアンで並べる
        /// </summary>
        private static byte[] GetRational(uint numerator, uint denominator)
        {
            byte[] bytes = new byte[8];
            for (int i = 0; i < 4; i++)
            {
                // Byte i holds bits 8i to 8i+7, least significant first, so 100 is written as 64
                // 00 00 00.
                bytes[i] = (byte)(numerator >> (8 * i));
                bytes[4 + i] = (byte)(denominator >> (8 * i));
            }
            return bytes;
        }

        #endregion
    }
}
