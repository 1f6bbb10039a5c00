using System;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// 1レコード分の位置情報
    /// </summary>
    public class LocationData
    {
        #region constructor

        public LocationData(DateTime date, double lon, double lat, string status, double speed, double dir,
            bool lonLatValid, bool dirValid, int satellites, double altitude)
        {
            Date = date;
            Lon = lon;
            Lat = lat;
            Status = status;
            Speed = speed;
            Dir = dir;
            LonLatValid = lonLatValid;
            DirValid = dirValid;
            Satellites = satellites;
            Altitude = altitude;
        }

        #endregion

        #region properties

        /// <summary>
        /// 日時
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// 経度
        /// </summary>
        public double Lon { get; }

        /// <summary>
        /// 緯度
        /// </summary>
        public double Lat { get; }

        /// <summary>
        /// 測位状態（A:有効 / V:無効）
        /// </summary>
        public string Status { get; }

        /// <summary>
        /// 速度（km/h）
        /// </summary>
        public double Speed { get; }

        /// <summary>
        /// 進行方向（度、無効時は負の値）
        /// </summary>
        public double Dir { get; }

        /// <summary>
        /// 緯度経度が有効か
        /// </summary>
        public bool LonLatValid { get; }

        /// <summary>
        /// 進行方向が有効か
        /// </summary>
        public bool DirValid { get; }

        /// <summary>
        /// 衛星数
        /// </summary>
        public int Satellites { get; }

        /// <summary>
        /// 高度
        /// </summary>
        public double Altitude { get; }

        #endregion
    }
}
