/*
 * Builds file information for one video or picture from its path alone. It derives the .NMEA
 * record-file path and the recording time from a name such as 240315093000, and it orders entries
 * by time, then by path.
 */
using System;
using System.Globalization;
using System.IO;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// DCF形式（yyMMddHHmmss）の動画・静止画ファイルの情報
    /// </summary>
    public class DCFInfo
    {
        #region constructor

        /// <summary>
        /// ファイルパスから情報を作成する
        /// </summary>
        /// <param name="filePath">動画・静止画ファイルのパス</param>
        public DCFInfo(string filePath)
        {
            FilePath = filePath;
            // For example, ...\240315093000.MP4 gives ...\240315093000.NMEA in the same folder.
            InfoFilePath = Path.ChangeExtension(filePath, ".NMEA");
            DateTime date;
            if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(filePath), "yyMMddHHmmss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                FileDate = date;
            }
            else
            {
                // A name that is not in yyMMddHHmmss format gets this sentinel date, which
                // PlayListWindow shows as no time info.
                FileDate = StringParse.ToDateTime("1900/1/1 0:0:0");
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// ファイルのパス
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// 記録情報ファイルのパス（同じフォルダ・同じ名前で拡張子 .NMEA）
        /// </summary>
        public string InfoFilePath { get; }

        /// <summary>
        /// ファイル名から求めた記録日時
        /// </summary>
        public DateTime FileDate { get; }

        #endregion

        #region methods

        /// <summary>
        /// 記録日時、同じ日時ならパスで比較する
        /// </summary>
        public static int DcfDateSort(DCFInfo a, DCFInfo b)
        {
            // Files with equal dates are ordered by ordinal path comparison, so the order is
            // stable.
            int result = a.FileDate.CompareTo(b.FileDate);
            return result != 0 ? result : string.CompareOrdinal(a.FilePath, b.FilePath);
        }

        #endregion
    }
}
