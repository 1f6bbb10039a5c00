namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// 1レコード分のGセンサーと速度の値
    /// </summary>
    public class ChartData
    {
        #region constructor

        /// <param name="time">ファイル先頭からの時間（ms）</param>
        /// <param name="x">X方向のG</param>
        /// <param name="y">Y方向のG</param>
        /// <param name="z">Z方向のG</param>
        /// <param name="speed">速度</param>
        public ChartData(long time, double x, double y, double z, double speed)
        {
            Time = time;
            XValue = x;
            YValue = y;
            ZValue = z;
            Speed = speed;
        }

        #endregion

        #region properties

        /// <summary>
        /// ファイル先頭からの時間（ms）
        /// </summary>
        public long Time { get; }

        /// <summary>
        /// X方向のG
        /// </summary>
        public double XValue { get; }

        /// <summary>
        /// Y方向のG
        /// </summary>
        public double YValue { get; }

        /// <summary>
        /// Z方向のG
        /// </summary>
        public double ZValue { get; }

        /// <summary>
        /// 速度
        /// </summary>
        public double Speed { get; }

        #endregion
    }
}
