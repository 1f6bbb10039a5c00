using System;
using System.Collections.Generic;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// 記録情報ファイル1つ分の位置情報
    /// </summary>
    public class LocationDataSet
    {
        public LocationDataSet()
        {
            Datas = new List<LocationData>();
        }

        /// <summary>
        /// 記録情報ファイルのパス
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 位置情報
        /// </summary>
        public List<LocationData> Datas { get; set; }

        /// <summary>
        /// 記録情報ファイルの日時
        /// </summary>
        public DateTime InfoFileDate { get; set; }
    }
}
