/*
 * Holds the path of one record-information file and the ChartData records read from it, with Datas
 * starting as an empty list that callers can add to.
 */
using System.Collections.Generic;

namespace MPlayer_FormVer.DataClass
{
    /// <summary>
    /// 記録情報ファイル1つ分のグラフ用データ
    /// </summary>
    public class ChartDataSet
    {
        public ChartDataSet()
        {
            Datas = new List<ChartData>();
        }

        /// <summary>
        /// 記録情報ファイルのパス
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// グラフ用データ
        /// </summary>
        public List<ChartData> Datas { get; set; }
    }
}
