/*
 * Reads each video's recorded-information file line by line and turns $GPRMC and $GSENSOR
 * sentences into two parallel lists: position records and chart records, one pair per 100 ms step.
 * GetDatasFromAllCed runs this for every video, then builds event and start-file markers from the
 * first valid position it finds. ReadInfoFile relies on SplitSentence, ParseRmc and TryNmeaDegree
 * to break up and convert the fields. GetChartDatas is called separately and returns a copy of the
 * chart data with speed in the unit set in the settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;

namespace MPlayer_FormVer
{
    /// <summary>
    /// 記録情報ファイル（.NMEA）から地図・グラフ用のデータを作成する
    /// </summary>
    public class DataCreate
    {
        #region constants

        /// <summary>
        /// 1ノットあたりの km/h
        /// </summary>
        private const double KnotToKmh = 1.852d;

        /// <summary>
        /// 1マイルあたりの km
        /// </summary>
        private const double MileToKm = 1.609344d;

        /// <summary>
        /// 1レコードの間隔（ms）：1秒に10レコード
        /// </summary>
        private const long RecordInterval = 100L;

        /// <summary>
        /// 位置が無い場合の緯度経度（地図の範囲外）
        /// </summary>
        private const double InvalidLonLat = -360d;

        #endregion

        #region public methods

        /// <summary>
        /// 全動画の記録情報ファイルを読み、位置・グラフ・イベント・ファイル開始位置のデータを作成する
        /// </summary>
        /// <param name="dcfLists">動画の一覧（Events と StartFiles を作成する）</param>
        /// <param name="initLocationDatas">ファイルごとの有効な位置のみ</param>
        /// <param name="locationDataList">ファイルごとの全レコードの位置</param>
        /// <param name="chartDataList">ファイルごとの全レコードのグラフ用データ</param>
        public void GetDatasFromAllCed(ref MainForm.VideoStillLists dcfLists, out List<LocationDataSet> initLocationDatas,
            out List<LocationDataSet> locationDataList, out List<ChartDataSet> chartDataList)
        {
            // All outputs and both marker lists are recreated on every call, so results from an
            // earlier call are discarded.
            initLocationDatas = new List<LocationDataSet>();
            locationDataList = new List<LocationDataSet>();
            chartDataList = new List<ChartDataSet>();
            dcfLists.Events = new List<EventData>();
            dcfLists.StartFiles = new List<EventData>();

            foreach (DCFInfo dinfo in dcfLists.Videos.Values)
            {
                // Created outside the try block. If reading fails partway, positions parsed before
                // the failure still supply the marker coordinates below.
                List<LocationData> locations = new List<LocationData>();
                List<ChartData> charts = new List<ChartData>();
                try
                {
                    if (File.Exists(dinfo.InfoFilePath))
                    {
                        ReadInfoFile(dinfo, locations, charts);
                        // Only records that pass IsValidPosition go here. locationDataList keeps
                        // the full list, invalid records included, so its indices stay aligned
                        // with chartDataList.
                        List<LocationData> validLocations = locations.Where(IsValidPosition).ToList();
                        locationDataList.Add(new LocationDataSet() { Path = dinfo.InfoFilePath, Datas = locations, InfoFileDate = dinfo.FileDate });
                        chartDataList.Add(new ChartDataSet() { Path = dinfo.InfoFilePath, Datas = charts });
                        // A file with no valid position still gets entries in locationDataList and
                        // chartDataList, but none in initLocationDatas.
                        if (validLocations.Count > 0)
                        {
                            initLocationDatas.Add(new LocationDataSet() { Path = dinfo.InfoFilePath, Datas = validLocations, InfoFileDate = dinfo.FileDate });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop moves on to the next video. Because the Add
                    // calls come after ReadInfoFile, no data sets are added for a file that
                    // failed.
                    MainForm.Log?.Write("記録情報ファイルの読み込みでエラー : {0}", ex);
                }

                LocationData first = locations.FirstOrDefault(IsValidPosition);
                // With no valid position (missing file, read error, or every record invalid), the
                // markers get -360, which lies outside the map.
                double lon = first != null ? first.Lon : InvalidLonLat;
                double lat = first != null ? first.Lat : InvalidLonLat;

                string eventName = GetEventName(dinfo.FilePath);
                if (eventName != null)
                {
                    dcfLists.Events.Add(new EventData(lon, lat, dinfo.FilePath, dinfo.FileDate, eventName));
                }
                // Every video gets a start-file marker with an empty name. Only videos in a
                // recognised event folder also get an Events entry.
                dcfLists.StartFiles.Add(new EventData(lon, lat, dinfo.FilePath, dinfo.FileDate, string.Empty));
            }
        }

        /// <summary>
        /// 表示用のグラフデータを返す（設定が mph の場合は速度を mph に変換する）
        /// </summary>
        public List<ChartData> GetChartDatas(List<ChartData> datas)
        {
            // If there is no MainForm instance, speeds stay in km/h.
            bool isMph = MainForm.Instance != null && MainForm.Instance.Settings.SpeedUnit;
            if (!isMph)
            {
                // Returns a new list, so adding or removing items in the result does not change
                // the stored list.
                return new List<ChartData>(datas);
            }
            // Only speed is converted; every other field is copied. For example, 100 km/h /
            // 1.609344 gives about 62.14 mph.
            return datas.Select(d => new ChartData(d.Time, d.XValue, d.YValue, d.ZValue, d.Speed / MileToKm)).ToList();
        }

        #endregion

        #region private methods

        /// <summary>
        /// 記録情報ファイルを読む。$GPRMC 行で1レコードが始まり、続く $GSENSOR 行がそのレコードのGになる。
        /// 解析できない行は読み飛ばす。
        /// </summary>
        private void ReadInfoFile(DCFInfo dinfo, List<LocationData> locations, List<ChartData> charts)
        {
            // Starts as true so that a $GSENSOR line arriving before any $GPRMC creates its own
            // record, instead of writing into a previous record that does not exist.
            bool hasSensor = true;      // 直前のレコードにGが入っているか
            foreach (string line in File.ReadLines(dinfo.InfoFilePath))
            {
                string[] fields = SplitSentence(line);
                if (fields == null)
                {
                    continue;
                }
                if (fields[0] == "$GPRMC")
                {
                    // This fallback timestamp is the file date plus 100 ms for each record already
                    // added; the 26th record (Count 25) gets +2500 ms. ParseRmc uses it only when
                    // the sentence's own date and time cannot be parsed.
                    LocationData location = ParseRmc(fields, dinfo.FileDate.AddMilliseconds(locations.Count * RecordInterval));
                    if (location != null)
                    {
                        locations.Add(location);
                        // Chart time is in milliseconds from the start of the file. G values stay
                        // zero until a following $GSENSOR fills them. locations and charts always
                        // grow together, so their counts stay equal.
                        charts.Add(new ChartData(charts.Count * RecordInterval, 0d, 0d, 0d, location.Speed));
                        hasSensor = false;
                    }
                }
                else if (fields[0] == "$GSENSOR" && fields.Length >= 4)
                {
                    double x, y, z;
                    // If any axis fails to parse, the whole sensor line is skipped.
                    if (!TryDouble(fields[1], out x) || !TryDouble(fields[2], out y) || !TryDouble(fields[3], out z))
                    {
                        continue;
                    }
                    // Reached for a sensor line that comes before any $GPRMC, or for a second
                    // sensor line after the current record already has its G values. Either case
                    // starts a new record with no position: status V, speed 0 and course -1.
                    if (hasSensor)
                    {
                        // 位置の行が無いレコード
                        locations.Add(new LocationData(dinfo.FileDate.AddMilliseconds(locations.Count * RecordInterval),
                            InvalidLonLat, InvalidLonLat, "V", 0d, -1d, false, false, 0, 0d));
                        charts.Add(new ChartData(charts.Count * RecordInterval, x, y, z, 0d));
                    }
                    else
                    {
                        // Reached only after a $GPRMC has set hasSensor to false, so charts has at
                        // least one item. The last record is rebuilt with the G values while
                        // keeping its time and speed.
                        int last = charts.Count - 1;
                        charts[last] = new ChartData(charts[last].Time, x, y, z, charts[last].Speed);
                    }
                    hasSensor = true;
                }
            }
        }

        /// <summary>
        /// "$XXX,a,b,...*hh" をフィールドに分ける（チェックサムは除く）
        /// </summary>
        private string[] SplitSentence(string line)
        {
            // Blank lines, and lines that do not start with '$' after trimming, return null; the
            // caller skips them.
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }
            string body = line.Trim();
            if (!body.StartsWith("$"))
            {
                return null;
            }
            // Example: "$GPRMC,a,,b*1F" becomes ["$GPRMC","a","","b"]. Empty fields stay as "" so
            // that field positions do not shift.
            int star = body.IndexOf('*');
            if (star >= 0)
            {
                body = body.Substring(0, star);
            }
            return body.Split(',');
        }

        /// <summary>
        /// $GPRMC を解析する。解析できない場合は null
        /// </summary>
        /// <param name="fields">フィールド</param>
        /// <param name="defaultDate">RMC に日時が無い場合の日時</param>
        private LocationData ParseRmc(string[] fields, DateTime defaultDate)
        {
            // $GPRMC,time,status,lat,N/S,lon,E/W,speed,course,date,...
            if (fields.Length < 10)
            {
                return null;
            }
            string status = fields[2];
            // Any status other than A or V rejects the whole line.
            if (status != "A" && status != "V")
            {
                return null;
            }

            double lat = InvalidLonLat;
            double lon = InvalidLonLat;
            // A position counts as present if either coordinate is non-empty. In that case both
            // coordinates must parse, each with a correct hemisphere letter, or the line is
            // rejected.
            bool hasPosition = fields[3] != string.Empty || fields[5] != string.Empty;
            if (hasPosition)
            {
                if (!TryNmeaDegree(fields[3], fields[4], "N", "S", out lat) || !TryNmeaDegree(fields[5], fields[6], "E", "W", out lon))
                {
                    return null;
                }
            }

            double knots = 0d;
            // An empty speed means 0; a non-numeric speed rejects the line.
            if (fields[7] != string.Empty && !TryDouble(fields[7], out knots))
            {
                return null;
            }

            double dir = -1d;
            // An empty course gives -1 with dirValid false; a non-numeric course rejects the line.
            bool dirValid = fields[8] != string.Empty;
            if (dirValid && !TryDouble(fields[8], out dir))
            {
                return null;
            }

            DateTime date;
            // Joins the ddMMyy date field with the hhmmss part of the time field; any fraction of
            // a second is added below. For example, time "123519.50" contributes "123519", and
            // Substring(6) gives ".50", which parses to 0.5 s.
            string dateTime = fields[9] + (fields[1].Length >= 6 ? fields[1].Substring(0, 6) : fields[1]);
            if (!DateTime.TryParseExact(dateTime, "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                // If the date or time is empty or malformed, the caller's timestamp (file date
                // plus 100 ms per record) is used, and no fraction is added.
                date = defaultDate;
            }
            else
            {
                double seconds;
                if (fields[1].Length > 6 && TryDouble(fields[1].Substring(6), out seconds))
                {
                    date = date.AddSeconds(seconds);    // 1秒未満（.ss）
                }
            }

            // A V record keeps any coordinates it has but is marked invalid, so IsValidPosition
            // excludes it.
            bool lonLatValid = status == "A" && hasPosition;
            // Knots are converted to km/h here; for example, 10 knots gives 18.52 km/h.
            return new LocationData(date, lon, lat, status, knots * KnotToKmh, dir, lonLatValid, dirValid, 0, 0d);
        }

        /// <summary>
        /// ddmm.mmmm（dddmm.mmmm）を度に変換する。南緯・西経は負
        /// </summary>
        private bool TryNmeaDegree(string value, string hemisphere, string positive, string negative, out double degree)
        {
            degree = InvalidLonLat;
            double raw;
            // An empty or non-numeric value fails, as does a hemisphere letter that is neither of
            // the two allowed ones.
            if (!TryDouble(value, out raw) || (hemisphere != positive && hemisphere != negative))
            {
                return false;
            }
            // Everything above the last two integer digits is whole degrees; the rest is minutes.
            // Example: "3539.1234" gives 35 + 39.1234/60 = 35.652057, or -35.652057 with S.
            // Three-digit longitude degrees split the same way.
            double deg = Math.Floor(raw / 100d);
            degree = deg + (raw - deg * 100d) / 60d;
            if (hemisphere == negative)
            {
                degree = -degree;
            }
            return true;
        }

        private bool TryDouble(string s, out double v)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        }

        /// <summary>
        /// 有効な位置か
        /// </summary>
        private bool IsValidPosition(LocationData data)
        {
            // Needs both the RMC validity flag and the range check in Maps.IsInRange, so -360
            // placeholders always fail.
            return data.LonLatValid && Maps.IsInRange(data.Lon, data.Lat);
        }

        /// <summary>
        /// 動画のフォルダ名からイベントの種類を返す（イベントでない場合は null）
        /// </summary>
        private string GetEventName(string filePath)
        {
            // The containing folder's name is upper-cased before comparing, so "manual" also
            // matches. Any other folder means no event.
            string folder = Path.GetFileName(Path.GetDirectoryName(filePath)).ToUpperInvariant();
            switch (folder)
            {
                case "MANUAL":
                    return Resources.STRING_EVENT_MANUAL;
                case "EVENT":
                    return Resources.STRING_EVENT_EVENTREC;
                case "PARKING":
                    return Resources.STRING_EVENT_PARKING;
                default:
                    return null;
            }
        }

        #endregion
    }
}
