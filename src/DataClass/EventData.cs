using System;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// イベント（または各ファイルの開始位置）の情報
    /// </summary>
    public class EventData
    {
        #region constructor

        public EventData(double lon, double lat, string path, DateTime date, string eventName)
        {
            Lon = lon;
            Lat = lat;
            Path = path;
            Date = date;
            Event = eventName;
        }

        #endregion

        #region properties

        /// <summary>
        /// 経度
        /// </summary>
        public double Lon { get; }

        /// <summary>
        /// 緯度
        /// </summary>
        public double Lat { get; }

        /// <summary>
        /// 動画ファイルのパス
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// 日時
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// イベントの種類
        /// </summary>
        public string Event { get; }

        #endregion
    }
}
