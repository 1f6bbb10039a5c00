/*
 * Converts strings to int and DateTime using the invariant culture, so results do not depend on
 * the machine's regional settings; ToDateTime never fails and returns a fixed fallback value
 * instead.
 */
using System;
using System.Globalization;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// カルチャに依存しない文字列変換
    /// </summary>
    public static class StringParse
    {
        #region fields

        /// <summary>
        /// TryParseExact tries these in order. They cover slash, hyphen and colon date separators,
        /// with or without a time. Single letters such as M and H also accept two-digit values.
        /// </summary>
        private static readonly string[] dateFormats = new string[]
        {
            "yyyy/M/d H:m:s", "yyyy/M/d H:m", "yyyy/M/d", "yyyy-M-d H:m:s", "yyyy-M-d", "yyyy:M:d H:m:s"
        };

        #endregion

        #region public methods

        /// <summary>
        /// 文字列を int に変換する
        /// </summary>
        public static bool TryInt32(string s, out int v)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        }

        /// <summary>
        /// 文字列を日時に変換する（変換できない場合は 1900/1/1 0:0:0）
        /// </summary>
        public static DateTime ToDateTime(string s)
        {
            DateTime date;
            if (DateTime.TryParseExact(s, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                return date;
            }
            // A looser parse, still with the invariant culture, for text that matches none of the
            // exact formats.
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                return date;
            }
            return new DateTime(1900, 1, 1, 0, 0, 0);
        }

        #endregion
    }
}
