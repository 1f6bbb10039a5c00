using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using System.IO;
using System.IO.Compression;
using MPlayer_FormVer.DataClass;
using System.Net;
using System.Threading;
using System.Globalization;
using MPlayer_FormVer.Properties;
using MPlayer_FormVer.ChildForms;

namespace MPlayer_FormVer
{
    /// <summary>
    /// Static helpers only; every script wrapper below repeats the same null, disposed and
    /// missing-document checks and returns silently if one fails, so calling them before the page
    /// exists is a no-op rather than an error.
    /// </summary>
    public static class Maps
    {
        /// <summary>
        /// サーバー側に用意してあるApiのURLを取得する。
        /// </summary>
        public static bool GetUrlFromServer(string serverURL_, out string apiURL_, out string tileURL_, out string copyRightText_)
        {
            // Keys are matched only at the very start of a trimmed line, and the value is
            // everything after the '=', so "TILE=abc" gives "abc"; if a key appears twice the
            // later line overwrites the earlier value.
            string API = "API=";
            string TILE = "TILE=";
            string COPY = "COPYRIGHT=";
            // Outputs start as null so that a key absent from the server text stays null and is
            // caught by the final check.
            apiURL_ = null;
            tileURL_ = null;
            copyRightText_ = null;

            // The registry write is attempted in its own try block, so a failure such as missing
            // write permission on LocalMachine is only logged and the download still proceeds.
            try
            {
                // レジストリ SchUseStrongCrypto の対策
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                string keyName = @"SOFTWARE\Microsoft\.NETFramework\v4.0.30319\";
                // CreateSubKey opens the key if it exists or creates it otherwise, then the DWORD
                // value 1 is written.
                Microsoft.Win32.RegistryKey skey = key.CreateSubKey(keyName);
                skey.SetValue("SchUseStrongCrypto", 1);
                skey.Close();
            }
            catch (Exception e)
            {
                // Logged and swallowed on purpose: this step is not required for the method's
                // result.
                MainForm.Log.Write("GetUrlFromServer: {0}", e);
            }

            // Any exception from here on (bad URI, thread or parsing failure) resets all three
            // outputs to null and returns false.
            try
            {
                // Captured by the worker thread's lambda and written there; the caller reads it
                // only after the thread has finished, or the WebBrowser fallback overwrites it.
                string fileText = string.Empty;

                // SecurityProtocol is process-wide, so this choice also applies to every later
                // ServicePointManager-based request in the application.
                try
                {   // TLS1.0～TLS1.3 を許可したいが、環境によっては未対応の場合がある
                    ServicePointManager.SecurityProtocol =
                                SecurityProtocolType.Tls |
                                SecurityProtocolType.Tls11 |
                                SecurityProtocolType.Tls12 |
                                SecurityProtocolType.Tls13;
                }
                catch (NotSupportedException e)
                {
                    // Reached when the runtime rejects the Tls13 flag; the retry uses the same set
                    // minus TLS 1.3.
                    MainForm.Log.Write("GetUrlFromServer: {0}", e);
                    // TLS1.3 を除く
                    ServicePointManager.SecurityProtocol =
                                SecurityProtocolType.Tls |
                                SecurityProtocolType.Tls11 |
                                SecurityProtocolType.Tls12;
                }

                // The request uses whatever scheme the given URL has; a malformed URL throws here
                // and ends in the outer catch.
                HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(serverURL_);
                webReq.AllowAutoRedirect = true;
                webReq.Method = "GET";
                // Timeout is in milliseconds and bounds GetResponse on the worker thread, which in
                // turn bounds the polling loop below.
                webReq.Timeout = 5000;      // 5seconds

                // Set only by the worker thread when its request throws; it decides whether the
                // WebBrowser fallback runs.
                bool responseFailed = false;

                // The blocking request runs on a separate thread so this thread can keep pumping
                // window messages while waiting; the caller still does not return until the
                // download ends.
                Thread thread = new Thread(new ThreadStart(() =>
                {   
                    try
                    {   // 引数のURLが「http」の場合は「http」でアクセス「https」の場合は「https」でアクセス。
                        using (HttpWebResponse response = (HttpWebResponse)webReq.GetResponse())
                        using (Stream stream = response.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            fileText = reader.ReadToEnd();
                        }
                    }
                    catch (Exception e)
                    {
                        responseFailed = true;
                        MainForm.Log.Write("GetUrlFromServer: {0}", e);
                    }
                }));
                thread.Start();

                // Polls every 100 ms; DoEvents lets other UI events run during the wait, so event
                // handlers may re-enter the program while this method is still in progress.
                while (thread.IsAlive)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(100);
                }

                // Second attempt through the WebBrowser control, which has its own network stack;
                // its page text replaces whatever the failed request left in fileText.
                if (responseFailed)
                {   // .NetのWebClientが上手く動かない(SecurityProtocol の設定などをする必要がある)時用の処置
                    WebBrowser browser = new WebBrowser();
                    browser.Navigate(serverURL_);

                    // This wait has no time limit and no sleep; it keeps pumping messages until
                    // the browser reports Complete.
                    while ((browser.IsBusy) || (browser.ReadyState != WebBrowserReadyState.Complete))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // DocumentTextの中にhtmlタグが入っており、そのせいでうまく読み込めない場合があるので除去する
                    fileText = browser.DocumentText.Replace("</pre>",string.Empty).Replace("<pre>",string.Empty);
                    // The temporary browser is disposed once its text has been copied out.
                    browser.Dispose();
                }

                // "\r\n" is replaced before "\r" so a Windows line end becomes one "\n" rather
                // than two; for example "API=a\r\nTILE=b\rCOPYRIGHT=c" splits into three lines.
                string[] lines = fileText.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n');    // 改行コード違いの対策

                foreach(string rawLine in lines)
                {
                    // Trim() removes whitespace, but a NUL character is not whitespace, so the
                    // second Trim strips NUL and tab characters that the first one left at either
                    // end.
                    string line = rawLine.Trim().Trim('\0', '\x9');   // 前後のnull文字を除去する(Webサーバー側がnull終端としていない場合への対策) & Tab (為念)

                    // IndexOf(...) == 0 is a prefix test and is case-sensitive, so a line such as
                    // "api=x" is ignored.
                    if (line.IndexOf(API) == 0)
                    {
                        // A line that is exactly "API=" yields an empty string, which is not null
                        // and therefore still passes the final check.
                        apiURL_ = line.Substring(API.Length);
                        MainForm.Log.Write("GetUrlFromServer: API={0}", apiURL_);
                    }
                    else if (line.IndexOf(TILE) == 0)
                    {
                        tileURL_ = line.Substring(TILE.Length);
                        MainForm.Log.Write("GetUrlFromServer: TILE={0}", tileURL_);
                    }
                    else if (line.IndexOf(COPY) == 0)
                    {
                        copyRightText_ = line.Substring(COPY.Length);
                        MainForm.Log.Write("GetUrlFromServer: COPYRIGHT={0}", copyRightText_);
                    }
                }
            }
            catch (Exception e)
            {
                // Resets every output so callers never see half-parsed values after an exception.
                MainForm.Log.Write("GetUrlFromServer: {0}", e);
                copyRightText_ = null;
                apiURL_ = tileURL_ = null;
                return false;
            }

            if (apiURL_ == null || tileURL_ == null)
            {
                MainForm.Log.Write("API or TILE URL failed. Check Parameter.");
                return false;
            }

            return true;
        }


        /// <summary>
        /// 地図用情報の文字列を生成する
        /// </summary>
        /// <param name="locDatas_">地図用の座標リスト</param>
        /// <param name="interval">文字列を生成する座標のインターバル</param>
        public static string CreateLineString(List<LocationData> locDatas_, int interval = 50)
        {
            // An empty list gives an empty string; a null list would throw on Count.
            if(locDatas_.Count == 0) { return string.Empty; }

            // 線を細かくしすぎると、js向けへのパスが渡されなくなるので適当に間引く
            // 続いている緯度・経度が重複する場合も除去する
            string prevLonLat = string.Empty;
            // Holds the last in-range sample so that consecutive identical points are written only
            // once.
            string lon_lat;
            List<string> list = new List<string>();

            // intervalごとに取り出す
            foreach (LocationData data in locDatas_.Where((data, i) => ((i % interval) == 0)))
            {
                // Only indices 0, interval, 2*interval ... are sampled, so 120 points with
                // interval 50 give indices 0, 50 and 100, and the final point is dropped unless
                // its index is a multiple; an interval of 0 throws on the modulo, and samples
                // outside the valid range are skipped entirely.
                if (IsInRange(data.Lon, data.Lat))
                {
                    // 緯度と経度を結合する
                    lon_lat = data.Lon.ToString(CultureInfo.InvariantCulture) + "," + data.Lat.ToString(CultureInfo.InvariantCulture);
                    // Duplicates are compared as formatted strings, so only adjacent repeats
                    // collapse; a point that reappears later in the route is kept.
                    if (prevLonLat != lon_lat)
                    {   // 直前の値と同じ場合は追加しない
                        list.Add(lon_lat);
                    }
                    // Updated only for in-range samples, so an out-of-range sample between two
                    // identical points does not stop the second one from being dropped.
                    prevLonLat = lon_lat;
                }               
            }

            // Produces "lon,lat;lon,lat" with '.' decimals from the invariant culture, e.g.
            // (139.5, 35.6) and (139.6, 35.7) give "139.5,35.6;139.6,35.7", the format the page's
            // addLineLayers splits on ';' and then ','.
            return string.Join(";", list);
        }


        /// <summary>
        /// 緯度経度が有効な範囲外の場合はfalseを返す
        /// </summary>
        public static bool IsInRange(double lon, double lat)
        {
            // Bounds are inclusive, so (0, 0) counts as valid; NaN fails every comparison and is
            // rejected.
            return ((-180d <= lon) && (lon <= 180d) && (-90d <= lat) && (lat <= 90d));
        }


        /// <summary>
        /// 現在地のマーカーを読み込む
        /// </summary>
        public static void LoadCurrentMarker(List<string> validMarker, List<string> invalidMarker, WebBrowser browser)
        {
            // default(HtmlDocument) is null, so this test means the page has no document yet.
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // Valid icons come first and invalid ones second; SetMapCenter picks an invalid icon
            // by adding CurrentMarkers.Count to the direction index, which lands in the second
            // half only when validMarker has that many entries.
            List<string> markers = new List<string>();

            markers.AddRange(validMarker);
            // Base64 text never contains ';', so the page can split the joined string back into
            // one icon per entry.
            markers.AddRange(invalidMarker);

            // 全方角分(有効分と無効分で2倍)のbase64が送られてくる
            browser.Document.InvokeScript("loadCurrentMarkers", new object[] { string.Join(";", markers) });
        }


        /// <summary>
        /// 地図上に車のマーカー、経路、ファイルの先頭位置マーカーのレイヤーを重ね合わせる
        /// </summary>
        public static void AddLayersToMap(List<LocationDataSet> lineDatas_, List<EventData> eventDatas_, List<EventData> startFileDatas_,WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // イベントマーカーを地図上に配置する(地図上の位置表示をずれなくする為、線よりも先に追加する)
            AddEventMarksToMap(eventDatas_, browser);

            // 各ファイルの開始位置にマーカーを配置する(地図上の位置表示をずれなくする為、線よりも先に追加する)
            AddFileStartMarksToMap(startFileDatas_, browser);

            // 経路を地図上に重ねる処理            
            foreach (LocationDataSet ds in lineDatas_)
            {
                // Each data set becomes a route named by its date; sets whose dates format to the
                // same name are drawn into the same page layer with the same colour.
                AddLineLayers(ds, browser);
            }
        }


        /// <summary>
        /// 経路レイヤーを追加する
        /// </summary>
        public static void AddLineLayers(LocationDataSet locDataSet_, WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // An empty data set creates no layer at all.
            if (locDataSet_.Datas.Count == 0) { return; }

            // The page looks up existing route layers by this exact name, and the colour is the
            // layer's position modulo 7, so the eighth distinct route reuses the first colour
            // (blue).
            string layerName = Resources.STRING_ROUTE + ": " + locDataSet_.InfoFileDate.ToString(MainForm.Instance.DateFmt, Thread.CurrentThread.CurrentUICulture);    // 地図各所で使う言語と同じ言語をセットする
            
            // JavaScriptの呼び出し
            browser.Document.InvokeScript("addLineLayers", new object[] { Maps.CreateLineString(locDataSet_.Datas) , layerName });
        }


        /// <summary>
        /// 追加された線の要素を削除する。(なければ追加はされないので再度呼び出す)
        /// </summary>
        public static void RemoveLayers(WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // The page destroys all route layers and the position, event and file-start marker
            // layers, and clears any popup; later marker and move calls recreate their layers on
            // demand.
            browser.Document.InvokeScript("removeLayers");      // JavaScriptの呼び出し
        }


        /// <summary>
        /// 現在地、イベント発生位置など、ポジション関連のレイヤーを生成する
        /// </summary>
        public static void CreatePositionLayers(WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // The page assigns three new marker layers (position, event, file start) to its
            // globals without checking for existing ones, so this pairs with RemoveLayers to keep
            // a single layer of each kind.
            browser.Document.InvokeScript("createPositionLayers");      // JavaScriptの呼び出し
        }


        /// <summary>
        /// 各ファイルの開始位置のマーカーを追加する
        /// </summary>
        public static void AddFileStartMarksToMap(List<EventData> startFilesDatas_, WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // One icon is shared by every file-start marker, unlike the event markers, which pick
            // an icon per event.
            string iconStr = MainForm.Instance.FileStartMarkerB64;

            // i counts every list entry, including skipped out-of-range ones, so a marker's number
            // always equals its index in startFilesDatas_.
            for (int i = 0; i < startFilesDatas_.Count; i++)
            {
                if (IsInRange(startFilesDatas_[i].Lon, startFilesDatas_[i].Lat))
                {   // 座標が有効な値の場合のみ
                    // Keeps only the parent folder name plus the file name, e.g.
                    // "rec\day1\clip.mp4" becomes "day1\clip.mp4".
                    string fName = Path.Combine(Path.GetFileName(Path.GetDirectoryName(startFilesDatas_[i].Path)), Path.GetFileName(startFilesDatas_[i].Path));  // フォルダ名を含んだファイル名
                    // A date equal to 1900/1/1 0:00:00 is treated as "no time" and shown as the
                    // localized no-time text; any other date is formatted with DTFmt in the UI
                    // culture.
                    string dtStr = ((startFilesDatas_[i].Date == StringParse.ToDateTime("1900/1/1 0:0:0")) ? Resources.STRING_NO_TIME_INFO : (startFilesDatas_[i].Date).ToString(MainForm.Instance.DTFmt, Thread.CurrentThread.CurrentUICulture));

                    // The page splits this at the first comma: the part before becomes the marker
                    // id sent back through OnFileMarkerClick, and the rest, including "<br>" and
                    // any commas in the name, becomes the popup HTML.
                    string markParam = i.ToString() + "," + fName + "<br>" + dtStr;    // 番号, ファイル名, 開始日付                    
                    // Path.Combine never yields null, so the page's popup always gets an img
                    // element pointing here, whether or not the thumbnail file exists.
                    string thumbPath = System.IO.Path.Combine(MainForm.Instance.AppFilesPath, "thumbs", PlayListWindow.CreateThumbFileName(startFilesDatas_[i].Path));

                    // JavaScriptの呼び出し
                    browser.Document.InvokeScript("addFileStartMark", new object[] { startFilesDatas_[i].Lon, startFilesDatas_[i].Lat, markParam, iconStr, thumbPath });
                }
            }
        }



        /// <summary>
        /// 地図上にイベントマーカーを付与する
        /// </summary>
        public static void AddEventMarksToMap(List<EventData> eventDatas_, WebBrowser browser)
        {
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // As with file-start markers, the index i, not a count of drawn markers, is what comes
            // back through OnEventMarkerClick.
            for (int i = 0; i < eventDatas_.Count; i++)
            {
                if (IsInRange(eventDatas_[i].Lon, eventDatas_[i].Lat))
                {
                    // Event情報から地図に追加するEventMarkerの画像を選び、Icon結合データを作成する
                    string iconStr = MainForm.Instance.EventMarkerB64[0];
                    // Icon 0 is the fallback for any event text that matches none of the three
                    // localized strings, so EventMarkerB64 needs at least four entries.
                    if (eventDatas_[i].Event == Resources.STRING_EVENT_MANUAL) { iconStr = MainForm.Instance.EventMarkerB64[1]; }
                    if (eventDatas_[i].Event == Resources.STRING_EVENT_EVENTREC) { iconStr = MainForm.Instance.EventMarkerB64[2]; }
                    if (eventDatas_[i].Event == Resources.STRING_EVENT_PARKING) { iconStr = MainForm.Instance.EventMarkerB64[3]; }

                    // The same 1900/1/1 0:00:00 sentinel marks an event without time information.
                    string dtStr = ((eventDatas_[i].Date == StringParse.ToDateTime("1900/1/1 0:0:0")) ? Resources.STRING_NO_TIME_INFO : (eventDatas_[i].Date).ToString(MainForm.Instance.DTFmt, Thread.CurrentThread.CurrentUICulture));

                    // Because of the space after the comma, the popup text begins with a space,
                    // while the id before the comma stays just the number.
                    string mapMarkParam = i.ToString() + ", " + eventDatas_[i].Event + "<br>" + dtStr;    // イベント番号 & イベント内容 & 日時
                    // The thumbnail name is derived from the event's file path, so events from the
                    // same file share one thumbnail.
                    string thumbPath = System.IO.Path.Combine(MainForm.Instance.AppFilesPath, "thumbs", PlayListWindow.CreateThumbFileName(eventDatas_[i].Path));

                    // JavaScriptの呼び出し
                    browser.Document.InvokeScript("addEventMark", new object[] { eventDatas_[i].Lon, eventDatas_[i].Lat, mapMarkParam, iconStr, thumbPath });
                }
            }
        }


        /// <summary>
        /// 地図の中心を座標付近へ指定する。GPSが有効な場合は、マーカーも付与する。稀にマップ上の座標相対位置がずれて地図表示が消えることがあるので
        /// ずれた場合も再位置出しする為の仕組みを持つ
        /// </summary>
        public static void SetMapCenter(LocationData locData, WebBrowser browser)
        {
            // Besides the document checks, the marker moves only when the position is in range and
            // the direction lies in 0..360; otherwise the call does nothing.
            if (browser == null) { return; }
            if (browser.IsDisposed) { return; }
            if (browser.Document == default(HtmlDocument)) { return; }     // Documentが未生成の時は何もしない

            // bitmapはbase64化した画像を投入済みが前提
            // 座標が有効な値の場合のみ地図上の座標を移動する。
            if(IsInRange(locData.Lon,locData.Lat) && (0d <= locData.Dir) && (locData.Dir <= 360d) && browser.Document != default(HtmlDocument))
            {
                // Maps the heading onto CurrentMarkers.Count direction icons; with 36 icons, 350
                // degrees gives 35, while 358 gives round(35.8)=36 and the modulo wraps it to 0,
                // so near-north and 360 share the north icon; a Count of 0 would throw on the
                // modulo.
                int dirIndex = (int)Math.Round(locData.Dir * (MainForm.Instance.CurrentMarkers.Count / (360f)),0) % MainForm.Instance.CurrentMarkers.Count;

                // 片方が無効な場合は、無効アイコンを使用する
                if (!locData.LonLatValid || !locData.DirValid)
                {
                    // Shifts into the invalid-icon half of the page's icon list; with 36 icons,
                    // direction index 10 becomes 46 when either position or direction is flagged
                    // invalid.
                    dirIndex += MainForm.Instance.CurrentMarkers.Count;
                }

                // JavaScriptの呼び出し
                browser.Document.InvokeScript("moveMap", new object[] { locData.Lon, locData.Lat, "CURRENT", dirIndex });
            }
        }


        /// <summary>
        /// 地図の生成に失敗したときや、マップURLがおかしいときはとりあえずこれを戻しておく
        /// </summary>
        public static string CreateBlank()
        {
            // Dark, scroll-less empty page whose background matches the map page, returned when
            // map setup cannot proceed.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<html><body scroll='no' bgcolor='#303030'></body></html>");

            return sb.ToString();
        }



        /// <summary>
        /// OpenLayersを使う地図用のHTMLを生成する
        /// </summary>
        public static string CreateOpenLayers(LocationData potision_)
        {
            if (string.IsNullOrEmpty(MainForm.Instance.MapApiUrl) || string.IsNullOrEmpty(MainForm.Instance.MapTileUrl))
            {   // 地図配信サーバーのURL等が正常に取得出来ていない場合は、空白のhtmlを戻す
                return Maps.CreateBlank();
            }

            StringBuilder sb = new StringBuilder();
            // These limits are written into the page's isValidZoomLevel override, so the user
            // cannot zoom outside levels 4 through 15.
            int MinZoom = 4, MaxZoom = 15;  // 縮尺率の最大値・最小値

            // Both URLs are inserted verbatim into single-quoted HTML and JavaScript: the API URL
            // as a script src, the tile URL as the OSM layer's tile address.
            string apiUrl = "<script type='text/javascript' src='" + MainForm.Instance.MapApiUrl + "' charset='UTF-8'></script>";
            string tileUrl = "map.addLayer(new OpenLayers.Layer.OSM('Map', '" + MainForm.Instance.MapTileUrl + "'));";
            string copyright;
            string visible;
            string attExpress;

            if (string.IsNullOrEmpty(MainForm.Instance.CopyRightText))
            {
                visible = "none;";
                copyright = string.Empty;
                attExpress = "new OpenLayers.Control.Attribution(),";
            }
            else
            {
                visible = "block;";
                copyright = MainForm.Instance.CopyRightText;
                attExpress = "// new OpenLayers.Control.Attribution(),";
            }

            
            // The page's init() runs on body load, centres the map on potision_ (invariant-culture
            // numbers) at Settings.MapZoomLv, and registers onMapMove. The script functions named
            // in the InvokeScript calls above are defined here: lineLayer and lineLayerNames are
            // parallel arrays indexed together; moveMap skips recentering while isMouseOver is
            // true; one popup is shared by event and file markers, where mouseout schedules
            // deletePopup after 500 ms and mouseover cancels it. window.external reaches the
            // object assigned to the WebBrowser's ObjectForScripting.
            sb.AppendLine(
@"
<html>
   <head>
        <!-- <meta http-equiv='X-UA-Compatible' content='IE=edge'/> -->
        <meta http-equiv='content-type' content='text/html; charset=utf-16'/>
 
        <style type='text/css'>
            #map .olControlZoomToMaxExtentItemInactive { top:-231px; display:none }
 
            #map .olControlZoomInItemInactive { top: -50px; }
 
            #globe
            {
                display: none;
                position: absolute;
                top: 42px;
                left: 17px;
                width: 18px;
                height: 18px;
                //background-image: url('data:image/png;base64," + MainForm.Instance.GlobeMarkerB64 + @"');
                z-index: 65535;
            }

            #map .olControlZoomOutItemInactive { top: -14px; }
 
            div.olControlAttribution 
            {
                padding: 5px;
                bottom: 5px;
            }

            #copyRight
            {
                display: " + visible + @";
                position: absolute;
                right: 10px;
                bottom: 10px;
                z-index: 65535;
            }
 
            //div.olControlAttribution {
            //    padding: 5px;
            //    color:#000000;
            //    background-color:rgba(230,255,255,0.7);
            //    font-size:12px;
            //    bottom:5px;
            //    border-radius: 5px;
            //}
        </style>
 
        <!-- OpenLayersのAPI呼び出し -->
        " + apiUrl + @"
        <script type='text/javascript' charset='UTF-16'>
 
        //// 緯度・経度表記を地図にマッピングするために必要な投影法(座標系)
        //// OpenStreetmapや国土地理院では球面メルカトルで作成されているため、座標の取得・設定には変換が必要
        //// 取得時: 内部でメルカトルで取得 -> WGS84に変換して表示
        //// 設定時: WGS84系で与える -> 内部でメルカトルに変換して設定
        // var projection900913 = new OpenLayers.Projection('EPSG:900913');    // 座標系(Googleメルカトル) ※こちらでも良いはず    
        var projection3857 = new OpenLayers.Projection('EPSG:3857');        // 座標系(球面メルカトル)
        var projection4326 = new OpenLayers.Projection('EPSG:4326');        // 座標系(WGS84系) ... 緯度経度をそのままマッピングするやり方
 
        //// 地図        
        var map = null;
 
        //// レイヤー名
        var startFileLayerName = '" + Resources.STRING_FILESTART_LAYER + @"';
        var positionLayerName = '" + Resources.STRING_POSITION_LAYER + @"';
        var eventLayerName = '" + Resources.STRING_MAP_LAYER_EVENT + @"';
 
        //// レイヤー
        var lineLayer;              // 経路用
        var lineLayerNames;         // 経路の名前
        var startFileLayer;         // ファイル開始位置マーカー用
　      var markerLayer;            // イベントマーカー用
        var positionLayer;          // 現在地用レイヤー
        var popup;                  // ポップアップ表示
        var isMouseOver = false;        // マウスが地図上にあるかどうか
        var IsMouseOnMarker = false;    // マーカーの上にマウスがある場合True

        var globeElement;           // 地球アイコン(の要素)
 
        //// 初期値
        var initCX = " + potision_.Lon.ToString(CultureInfo.InvariantCulture) + @";                // 初期経度
        var initCY = " + potision_.Lat.ToString(CultureInfo.InvariantCulture) + @";                // 初期緯度
        var initZoomLv = " + MainForm.Instance.Settings.MapZoomLv + @";    // 初期ズームレベル
 
        //// マーカーアイコンの生成
        var iconList;               // 現在地マーカー用のアイコンリスト(GPS有効時、GPS無効時それぞれ方角ごとに数十パターン)
        var currentMarker;          // 現在地マーカー


        //// 初期化        
        function init()
        {
            // Globeアイコンを取得
            this.globeElement = document.getElementById('globe');

            // マウスが地図上にある間は動かないようにする処理
            var elm = document.getElementById('map');
            elm.onmouseenter = function() { isMouseOver = true; };
            elm.onmouseleave = function(e)
            {
                ////isMouseOver = false;
                
                // マウスカーソルの位置取得
                var ev = e || window.event;
                x = ev.pageX ? ev.pageX : (ev.clientX + document.body.scrollLeft);
                y = ev.pageY ? ev.pageY : (ev.clientY + document.body.scrollTop);

                if (globeElement != null)
                {
                    var rect = globeElement.getBoundingClientRect();     // Globeアイコンの座標を取得

                    if (x < rect.left || (rect.left + globeElement.clientWidth) < x || y < rect.top || (rect.top + globeElement.clientHeight) < y)
                    {                        
                        isMouseOver = false;    // マウスカーソルがGlobeアイコンの上にないときは、マウスが地図から出たと判定する
                    }
                    else
                    {
                        isMouseOver = true;     // マウスカーソルがGlobeアイコンの上にあるときは、マウスが地図上にあると判定する
                    }
                }
                else
                {   
                    isMouseOver = false;        // Globeアイコンがないとき(通常ありえないが)、マウスが地図から出たと判定する
                }
            };

            var maxExtent = new OpenLayers.Bounds(-179.9, -89.9, 179.9, 89.9).transform(projection4326, projection3857); // 表示範囲
            var restrictedExtent = maxExtent.clone();
            var maxResolution = 156543.0339;         // 最大解像度

            //// OpenLayersの表示オプション
            var options = {
                controls: [
                    new OpenLayers.Control.Navigation({ mouseWheelOptions: { interval: 100 } }),
                        // new OpenLayers.Control.PanZoomBar(),
                        // new OpenLayers.Control.Zoom(),
                        new OpenLayers.Control.ZoomPanel(),
                        new OpenLayers.Control.LayerSwitcher(),
                        " + attExpress + @" 
                        new OpenLayers.Control.OverviewMap()
                ],
                projection: projection3857,
                displayProjection: projection4326,
                units: 'm',
                maxResolution: maxResolution,
                maxExtent: maxExtent,
                restrictedExtent: restrictedExtent
            };
 
            //// 地図の生成
            map = new OpenLayers.Map('map', options);
 
            //// レイヤー切換のコントロールの文字列変更
            layerSwitcher = map.getControlsByClass('OpenLayers.Control.LayerSwitcher')[0];
            layerSwitcher.baseLbl.innerText = '" + Resources.STRING_MAP_LAYER_BASE + @"';
            layerSwitcher.dataLbl.innerText = '" + Resources.STRING_MAP_LAYER_OVERLAYS + @"';
 
            // ズームレベルの上限と下限を設定する
            map.isValidZoomLevel = function(zoomLevel) 
            {
                return ( (zoomLevel != null) && (zoomLevel >= " + MinZoom + @") && (zoomLevel <= " + MaxZoom + @") );
            };
           
            //// 地図レイヤーの生成・重ね合わせ
            " + tileUrl + @"
 
            lineLayer = new Array();        // 経路用レイヤー格納用の配列を生成
            lineLayerNames = new Array();   // 経路レイヤーの名前格納用配列を生成
 
            // マップの中心座標(初期位置)の設定
            map.setCenter(new OpenLayers.LonLat(initCX, initCY).transform(projection4326,projection3857), initZoomLv);
 
            // フォームに現在の緯度経度を表示
            onMapMove();
 
            // イベントリスナーの登録            
            map.events.register('move', map, onMapMove);    // マップ移動時に緯度・経度の表示が更新されるようにする


            // globeアイコンの表示
            var globe = document.getElementById('globe');
            globe.style.display = 'block';
        }


        //// マップの中央を指定座標に移動する。移動後中心にマーカーをセットする
        function moveMap(x, y, event, index)
        {
            if (positionLayer == null)
            {   // レイヤーが無いときは生成する
                positionLayer = new OpenLayers.Layer.Markers(positionLayerName);
                map.addLayer(positionLayer);
            }
 
            if (isMouseOver == false)
            {   // マウスが地図上にあるときは中心を移動させない
                map.setCenter(new OpenLayers.LonLat(x,y).transform(projection4326,projection3857), map.getScale());
            }
 
            setMark(x, y, index);
        }
        
        
        //// 現在地レイヤー(positionLayer)に現在位置のマーカーをセットする (直前のマーカーは削除する)
        function setMark(x, y, index)
        {   
            if (this.iconList == null) { return; }  // アイコンが未設定のときは何もしない
            
            var lonLat = new OpenLayers.LonLat(x, y).transform(projection4326,projection3857);
           
           if (currentMarker != null)
           {
               positionLayer.removeMarker(currentMarker);            // 直前のマーカーを削除
           }
           
           currentMarker = new OpenLayers.Marker(lonLat, this.iconList[index]);         // マーカーの生成
           positionLayer.addMarker(currentMarker);                                      // マーカー用レイヤーにマーカーを追加
        }
 
 
        //// 現在地マーカーの画像データを読み込む(複数一気に読み込ませる)
        function loadCurrentMarkers(iconDatas)
        {
            this.iconList = new Array();
 
            var size = new OpenLayers.Size(32, 32);     // 現在地マーカーのサイズを規定する
            var str = iconDatas.split(';');             // base64の文字列を分割する 
            
            for (var i = 0; i < str.length; i++)
            {
                var icon = new OpenLayers.Icon('data:image/png;base64,' + str[i], size);    // Base64の文字列から現在地マーカーのアイコンを作成する
                this.iconList.push(icon);               // 配列に追加
            }
        }
 
 
        //// 現在地レイヤー・イベントマーカー用レイヤーを生成しMapに追加する
        function createPositionLayers()
        {
            // レイヤーの生成
            positionLayer = new OpenLayers.Layer.Markers(positionLayerName);    // 現在地用レイヤー            
            startFileLayer = new OpenLayers.Layer.Markers(startFileLayerName);  // ファイル開始位置レイヤー 
            markerLayer = new OpenLayers.Layer.Markers(eventLayerName);         // イベントマーカー用レイヤー
            
            // 重ね合わせ
            map.addLayer(positionLayer);
            map.addLayer(markerLayer);
            map.addLayer(startFileLayer);
            // 順序の設定
            map.setLayerIndex(positionLayer, -1);
            map.setLayerIndex(markerLayer, -1);
            map.setLayerIndex(startFileLayer, -1);
        }
 
 
        //// オーバーレイのレイヤーを削除する(経路、現在地、イベント)
        function removeLayers()
        {
            // 経路レイヤーの削除
            for (var i = 0; i < lineLayer.length; i++)
            {
                lineLayer[i].destroyFeatures();     // 線の後始末                
                map.removeLayer(lineLayer[i]);      // 経路レイヤーの削除
                lineLayer[i].destroy();                
                lineLayer[i] = null;
            }
 
            lineLayer.length = 0;
            lineLayerNames.length = 0;
 
            if (positionLayer != null)
            {
                positionLayer.clearMarkers();       // マーカーの後始末
                map.removeLayer(positionLayer);     // 現在地レイヤーの削除                
                positionLayer.destroy();
                positionLayer = null;
            }
 
            if (startFileLayer != null)
            {
                startFileLayer.clearMarkers();      // マーカーの後始末
                map.removeLayer(startFileLayer);    // ファイル開始位置レイヤーの削除
                startFileLayer.destroy();
                startFileLayer = null;
            }
 
            if (markerLayer != null)
            {
                markerLayer.clearMarkers();         // マーカーの後始末
                map.removeLayer(markerLayer);       // イベントマーカー用レイヤーの削除
                markerLayer.destroy();
                markerLayer = null;
            }
 
            if (popup != null)
            {
                map.removePopup(popup);             // ポップアップの削除(基本不要だが、残っている場合があったときの対策)
                popup = null;
            }
        }
 
 
        // 現在地マーカーを削除する
        function removeMarkers()
        {
            if (this.currentMarker) { positionLayer.removeMarker(this.currentMarker); }
        }
 
 
        // 指定座標に線を引く
        function addLineLayers(lineStr_, layerName)
        {   
            ////var find = map.getLayersByName(layerName);  // 作成するレイヤーの名前が既にあるか確認する
            
            var find = -1;
            var colorIndex = 0;
 
            for (var i = 0; i < lineLayerNames.length; i++)
            {
                if (lineLayerNames[i] == layerName)
                {
                    find = i;
                    break;
                }
            }
            
            if (find >= 0)
            {
                ll = lineLayer[find];                           // 同名のレイヤーが見つかった場合はそのレイヤーを指定
                colorIndex = find;
            }
            else
            {
                ll = new OpenLayers.Layer.Vector(layerName);    // 同名のレイヤーが無い場合は新規作成
                lineLayer.push(ll);
                lineLayerNames.push(layerName);
                map.addLayer(lineLayer[lineLayer.length -1]);
                map.setLayerIndex(lineLayer[lineLayer.length -1], -1);
                colorIndex = lineLayer.length - 1;
            }
            
            var lineColor;  // 線の色
            
            // 何日目の走行経路かによって経路の色を分ける
            switch (colorIndex % 7)   
            {
                case 0: lineColor = '#0000FF'; break;   // 青
                case 1: lineColor = '#FF0000'; break;   // 赤
                case 2: lineColor = '#00FF00'; break;   // 緑
                case 3: lineColor = '#A0A0A0'; break;   // 白
                case 4: lineColor = '#A000A0'; break;   // マゼンタ
                case 5: lineColor = '#00A0A0'; break;   // 水色
                case 6: lineColor = '#A0A000'; break;   // 黄色
                default: lineColor = '#000000'; break;  // 黒(使わない)
            }
 
              var lineStyle = { strokeColor: lineColor , strokeWidth:4, pointRadius:6, pointerEvents:'visiblePainted' };  // 線のスタイル決め
 
           var pts = new Array();    // [];
           var strArray = lineStr_.split(';');            // セミコロンで分割する
           
           // 要素を追加
           for (var i = 0; i < strArray.length; i++)
           {
               var pointStr = strArray[i].split(',');    // 緯度・経度の組み合わせを分解する
               var point = new OpenLayers.Geometry.Point(pointStr[0], pointStr[1]);
               pts.push(point);
           }
 
           lineFeature = new OpenLayers.Feature.Vector(new OpenLayers.Geometry.LineString(pts).transform(projection4326,projection3857), null, lineStyle);
 
            // 線の追加
            ll.addFeatures(lineFeature);
        }


        var popupTimer;
        var popupFileIndex = -1;
        var popupEventIndex = -1;
 

        function deletePopup()
        {
            if (popup != null)
            {
                popup.hide();
                popup.setContentHTML('');
                popup.destroy();
                popup = null;
            }
        }


        //// イベントマーカーのレイヤー(markerLayer)の指定座標にマーカーを追加する(カスタムアイコン)
        function addEventMark(x, y, event, iconBase64, imgSrc)
        {
            if (markerLayer == null)
            {   // レイヤーが無いときは生成する
                markerLayer = new OpenLayers.Layer.Markers(eventLayerName);
                map.addLayer(markerLayer);
                map.setLayerIndex(markerLayer, -1);
            }
 
            var lonLat = new OpenLayers.LonLat(x, y).transform(projection4326,projection3857);
            var marker;
 
            if (iconBase64 != '')
            {
                var icon = new OpenLayers.Icon('data:image/png;base64,' + iconBase64);
                marker = new OpenLayers.Marker(lonLat, icon);
            }
            else
            {
                marker = new OpenLayers.Marker(lonLat);
            }
 
           markerLayer.addMarker(marker);
 
           if (event != '')
           {
                // マウスカーソルが重なったときの処理
                marker.events.register('mouseover', marker, function(evt)
               {
                    var str = [event.substring(0, event.indexOf(',')), event.substring(event.indexOf(',') + 1)];  // 最初のカンマでEVENT番号とEVENT内容を分割 (前方がEVENT番号、後方がEVENT内容)
                    marker.id = str[0];          // 番号部分をIDとして登録 (「1」など)
 
                    // 直前まで表示されているポップアップがある場合は後始末する                    
                    if (popupTimer != null)
                    {
                        clearTimeout(popupTimer);
                    }
 
                    if (popup != null)
                    {
                        if (popupEventIndex != marker.id)
                        {
                            deletePopup();
                        }
                        else
                        {
                            return;
                        }
                    }
 
                    popupEventIndex = marker.id;
                    popupFileIndex = -1;
 
                    str[1] = '<font size=2>' + str[1] + '</font>';                                  // ポップアップの文字のフォントを指定する
 
                    if (imgSrc != null) { str[1] = str[1] + '<br><center><img src=""' + imgSrc + '"" width=\'128\' height=\'72\'>'; }   // 画像がある場合は画像のリンクを追加する
 
                    //// ポップアップの位置をマーカーから微妙にずらす対策(ポップアップちらつき軽減のため)
                    //// ズーム倍率13(デフォルト)を基点にして、ずらす緯度経度の値を計算する。
                    //// 倍率13->15で倍率は約4倍になるため、倍率15のときの緯度経度のずらし量は倍率13のときの1/4になる
                    var mapZoom = map.getZoom();    // ズーム倍率
                    var lonLat2 = new OpenLayers.LonLat(x + (0.0015 / Math.pow(2, mapZoom - 13)), y - (0.0015 / Math.pow(2, mapZoom - 13))).transform(projection4326,projection3857);
                    ////

                    popup = new OpenLayers.Popup('popup', lonLat2, new OpenLayers.Size(200,100), str[1], false);
                    popup.autoSize = true;
                    // popup.panMapIfOutOfView = true;  // trueにすると、ポップアップが表示されたときに地図の中心を自動的にずれる
                    map.addPopup(popup);
               });
 
                // マウスカーソルが外れたときの処理
                marker.events.register('mouseout', marker, function(evt) { popupTimer = setTimeout('deletePopup()', 500); });
                    
                // マウスを押し下げたときの処理
                marker.events.register('mousedown', marker, function(evt) { OnEventObjClick(marker.id); });
            }
        }
 
 
        //// ファイル先頭マーカーのレイヤー(startFileLayer)の指定座標にマーカーを追加する(カスタムアイコン)
        function addFileStartMark(x, y, fileInfo, iconBase64, imgSrc)
        {
            if (startFileLayer == null)
            {   // レイヤーが無いときは生成する
                startFileLayer = new OpenLayers.Layer.Markers(startFileLayerName);
                map.addLayer(startFileLayer);
                map.setLayerIndex(startFileLayer, -1);
            }
 
            var lonLat = new OpenLayers.LonLat(x, y).transform(projection4326,projection3857);
            var marker;
 
            if (iconBase64 != '')
            {
                var icon = new OpenLayers.Icon('data:image/png;base64,' + iconBase64);
                marker = new OpenLayers.Marker(lonLat, icon);
            }
            else
            {
                marker = new OpenLayers.Marker(lonLat);
            }
 
           startFileLayer.addMarker(marker);
               
           if (fileInfo != '')
           {
                // マウスカーソルが重なったときの処理
                marker.events.register('mouseover', marker, function(evt)
               {                   
                    var str = [fileInfo.substring(0, fileInfo.indexOf(',')), fileInfo.substring(fileInfo.indexOf(',') + 1)];  // 最初のカンマでファイル番号とファイル内容を分割 (前方がファイル番号、後方がファイル内容)
                    marker.id = str[0];             // 番号部分をIDとして登録 (「1」など)
 
                    // 直前まで表示されているポップアップがある場合は後始末する
                    if (popupTimer != null)
                    {
                        clearTimeout(popupTimer);
                    }
 
                    if (popup != null)
                    {
                        if (popupFileIndex != marker.id)
                        {
                            deletePopup();
                        }
                        else
                        {
                            return;
                        }
                    }
 
                    popupEventIndex = -1;
                    popupFileIndex = marker.id;
 
                    str[1] = '<font size=2>' + str[1] + '</font>';
 
                    if (imgSrc != null) { str[1] = str[1] + '<br><center><img src=""' + imgSrc + '""  width=\'128\' height=\'72\'>'; }
 
                    //// ポップアップの位置をマーカーから微妙にずらす対策(ポップアップちらつき軽減のため)
                    //// ズーム倍率13(デフォルト)を基点にして、ずらす緯度経度の値を計算する。
                    //// 倍率13->15で倍率は約4倍になるため、倍率15のときの緯度経度のずらし量は倍率13のときの1/4になる
                    var mapZoom = map.getZoom();    // ズーム倍率
                    var lonLat2 = new OpenLayers.LonLat(x + (0.0015 / Math.pow(2, mapZoom - 13)), y - (0.0015 / Math.pow(2, mapZoom - 13))).transform(projection4326,projection3857);
                    ////

                    popup = new OpenLayers.Popup('popup', lonLat2, new OpenLayers.Size(100,100), str[1], false);
                    popup.autoSize = true;
                    // popup.panMapIfOutOfView = true;  // trueにすると、ポップアップが表示されたときに地図の中心を自動的にずれる
                    map.addPopup(popup);
               });
 
                // マウスカーソルが外れたときの処理
                marker.events.register('mouseout', marker, function(evt) { popupTimer = setTimeout('deletePopup()', 500); });
                    
                // マウスを押し下げたときの処理
                marker.events.register('mousedown', marker, function(evt) { OnFileObjClick(marker.id); });
            }
        }

 
        //// 地図を再描画する
        function redraw()
        {
            if (map!= null) { var bl = map.baseLayer.redraw(); }
        }

       
        //// マップ移動時に座標を表示する
        function onMapMove()
        {
            var lonLat = getCenterLatLon();
            window.external.OnMapMoved(returnLng(lonLat.lon, 6) + ',' + returnLat(lonLat.lat, 6));
        }
       
       
        // 中心の緯度経度を取得する
        function getCenterLatLon()
        {
            return map.getCenter().transform(projection3857, projection4326);
        }
       
       
        // 経度をあらわす文字列を返す (digit = 有効小数点の桁数)
        function returnLng(lng_, digit_)
        {
            var div = Math.pow(10, digit_);
            var lng = lng_ * div;
            lng = Math.round(lng);
            lng = lng / div;
            lng = (lng >= 0.0) ? lng = 'E ' + lng : lng = 'W ' + (-1) * lng;
           
            return lng;
        }
           
           
        // 緯度をあらわす文字列を返す (digit = 有効小数点の桁数)
        function returnLat(lat_, digit_)
        {
            var div = Math.pow(10, digit_);
            var lat = lat_ * div;
            lat = Math.round(lat);
            lat = lat / div;
            lat = (lat >= 0.0) ? lat = 'N ' + lat : lat = 'S ' + (-1) * lat;
           
            return lat;
        }

 
        // イベントマーカークリック時の処理(C#のコードを呼ぶ)
        function OnEventObjClick(str) { window.external.OnEventMarkerClick(str); }

 
        // ファイル開始位置マーカークリック時の処理(C#のコードを呼ぶ)
        function OnFileObjClick(str) {  window.external.OnFileMarkerClick(str); }

       
        // ログ出力する(C#のコードを呼ぶ)
        function Log(str) { window.external.OnLog(str); }

        </script>
    </head>
   
    <body onload='init();' scroll='no' bgcolor='#303030' style='margin: 0; line-height: 100%'>
        <table style='width: 100%; height: 100%; margin: 0;'>
            <tr style='margin: 0;'><td style='margin: 0;'>
                <div id='map' name='map' style='width: 100%; height: 100%; '></div>
            </td></tr>
        </table>
        <div id='globe'><img src='data:image/png;base64," + MainForm.Instance.GlobeMarkerB64 + @"'/></div>
        <div id='copyRight'>" + copyright + @"</div>
    </body>
</html>     ");
            // onMapMove reports the centre as "E/W x,N/S y" rounded to six decimals, e.g. a
            // longitude of -0.1234567 becomes "W 0.123457"; popups are offset by
            // 0.0015/2^(zoom-13) degrees, which is 0.000375 at zoom 15.
            return sb.ToString();
        }
    }
}
