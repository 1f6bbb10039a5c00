/*
 * Map, data and chart handling for the main window. It hosts the map browser and picture windows,
 * reloads the playlist from a folder, and draws the acceleration chart, speed gauge and G-scope.
 * RefreshPlayList is the entry point for a new folder: ResetDatas clears everything, fileTreat
 * lists front and rear videos and pictures, and dataCreate fills initLocationDatas,
 * locationDataList and chartDataList from the info files. LoadPage(-1) then plots routes and
 * events on the map page already loaded. GetDataOfCurrentCED copies one video's rows from those
 * cached lists into locationData and chartData, which the chart and the scope draw from.
 */
using DsPlayer;
using MPlayer_FormVer;
using MPlayer_FormVer.ChildForms;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Linq;

namespace MPlayer_FormVer
{
    public partial class MainForm : Form, IMessageFilter
    {
        /// <summary>
        /// The marker value is a playlist index as text; anything that does not parse is ignored.
        /// OnPictureMarkerClick does the same for the picture list.
        /// </summary>
        public void OnFileMarkerClick(string value)
        {
            int index;
            if (StringParse.TryInt32(value, out index))
            {
                playlistWindow.PlayItem(index, PlayListWindow.PLAY_TARGET.FILE);
            }
        }

        public void OnPictureMarkerClick(string value)
        {
            int index;
            if (StringParse.TryInt32(value, out index))
            {
                playlistWindow.PlayItem(index, PlayListWindow.PLAY_TARGET.PICTURE);
            }
        }

        public void ShowMapPanel()
        {
            // Showing the map swaps in the map panel and hides the button panel in its place;
            // HideMapPanel does the reverse.
            panelMap.Visible = splitterMap.Visible = true;
            panelButtonMap.Visible = splitterButtonMap.Visible = false;
            // An existing map window is left as it is, so the URLs are resolved and the page is
            // built only when the window is first created or after it was disposed.
            if (mapWindow != null && !mapWindow.IsDisposed)
            {
                return;
            }
            mapWindow = new MapWindow();
            // TopLevel must be false before the form is added to the panel, because WinForms
            // refuses to add a top-level form as a child control.
            mapWindow.TopLevel = false;
            panelMap.Controls.Add(mapWindow);
            mapWindow.FormBorderStyle = FormBorderStyle.None;
            mapWindow.Dock = DockStyle.Fill;
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                string apiUrl, tileUrl, copyRight;
                string indirectUrl = string.IsNullOrEmpty(Instance.settings.IndirectFileURL)
                    ? "https://www.mapref.example/support/car/pcdrinfomapref.txt"
                    : Instance.settings.IndirectFileURL;
                if (Maps.GetUrlFromServer(indirectUrl, out apiUrl, out tileUrl, out copyRight))
                {
                    Instance.MapApiUrl = apiUrl;
                    Instance.MapTileUrl = tileUrl;
                    Instance.CopyRightText = string.IsNullOrEmpty(copyRight) ? string.Empty : copyRight;
                }
                else
                {
                    Instance.MapApiUrl = string.IsNullOrEmpty(Instance.settings.MapURL) ? string.Empty : Instance.settings.MapURL;
                    Instance.MapTileUrl = string.IsNullOrEmpty(Instance.settings.OpenLayersTileURL) ? string.Empty : Instance.settings.OpenLayersTileURL;
                    Instance.CopyRightText = string.Empty;
                }
            }
            mapWindow.Show();
            mapWindow.BringToFront();
            // Mode 1 builds a fresh OpenLayers page before any layers are added.
            LoadPage(1);
        }

        public void HideMapPanel()
        {
            panelMap.Visible = splitterMap.Visible = false;
            panelButtonMap.Visible = splitterButtonMap.Visible = true;
        }

        public void AttachMapWindow()
        {
            if (mapWindow == null)
            {
                return;
            }
            // The floating size is saved so DetachMapWindow can restore it later.
            mapWindow.PreviousSize = mapWindow.Size;
            mapWindow.TopLevel = false;
            panelMap.Controls.Add(mapWindow);
            mapWindow.FormBorderStyle = FormBorderStyle.None;
            mapWindow.Dock = DockStyle.Fill;
            mapWindow.BringToFront();
            // mapWindow still exists, so ShowMapPanel only switches the panels here and does not
            // rebuild the page.
            ShowMapPanel();
        }

        public void DetachMapWindow()
        {
            if (mapWindow == null)
            {
                return;
            }
            panelMap.Controls.Remove(mapWindow);
            panelMap.Visible = splitterMap.Visible = false;
            mapWindow.TopLevel = true;
            mapWindow.WindowState = FormWindowState.Normal;
            mapWindow.FormBorderStyle = FormBorderStyle.Sizable;
            // A PreviousSize of 0x0 means no size has been recorded yet, so the playlist window's
            // size is used instead.
            mapWindow.Size = mapWindow.PreviousSize == new Size(0, 0) ? playlistWindow.Size : mapWindow.PreviousSize;
        }

        public void AttachPictureboxToWindow(bool windowVisible)
        {
            if (picWindow == null)
            {
                return;
            }
            // The picture window is embedded into the media panel at full size, and the four-sided
            // anchor makes it follow later panel resizes. SetDrawPosition runs after sizing so
            // drawing matches the new bounds.
            picWindow.TopLevel = false;
            panel_MediaPlayer.Controls.Add(picWindow);
            picWindow.WindowState = FormWindowState.Normal;
            picWindow.Location = new Point(0, 0);
            picWindow.Size = panel_MediaPlayer.Size;
            picWindow.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            picWindow.SetDrawPosition();
            picWindow.BringToFront();
            picWindow.Visible = windowVisible;
            picWindow.FullScreen = false;
        }

        public void DetachPictureboxFromWindow(string path_)
        {
            // Nothing happens without a path or a picture window, or while a full-screen window is
            // still open, so at most one exists at a time.
            if (string.IsNullOrEmpty(path_))
            {
                return;
            }
            if (picWindow == null)
            {
                return;
            }
            if (fullPicWindow != null && !fullPicWindow.IsDisposed)
            {
                return;
            }
            fullPicWindow = new PictureWindow();
            fullPicWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT;
            fullPicWindow.LoadImage(path_, null);
            fullPicWindow.TrimImage(1, 0.5, 0.5);
            // The window covers the whole screen that holds the main form and stays on top;
            // FullScreen is set only after Show.
            Screen screen = Screen.FromControl(this);
            fullPicWindow.Location = screen.Bounds.Location;
            fullPicWindow.Size = screen.Bounds.Size;
            fullPicWindow.TopMost = true;
            fullPicWindow.Show();
            fullPicWindow.FullScreen = true;
            fullPicWindow.SetDrawPosition();
        }

        public void RefreshPage()
        {
            // When the URL is about:blank and the document is longer than the page from
            // Maps.CreateBlank, the page is refreshed (mode 0). Otherwise, including when only the
            // blank page is shown, the OpenLayers page is rebuilt (mode 1).
            if (mapWindow.Browser.Url.ToString() == "about:blank" && mapWindow.Browser.DocumentText.Length > Maps.CreateBlank().Length)
            {
                LoadPage(0);
                return;
            }
            LoadPage(1);
        }

        public void LoadPage(int loadMode)
        {
            // Modes: -1 keeps the current page and only redraws layers, 0 refreshes the page, and
            // 1 replaces it with a new OpenLayers page. Every mode first needs a live map window.
            if (mapWindow == null || mapWindow.IsDisposed)
            {
                return;
            }
            // Without a network, modes 0 and 1 show the blank page and stop. Mode -1 goes on to
            // redraw layers on whatever page is loaded.
            if (!NetworkInterface.GetIsNetworkAvailable() && loadMode != -1)
            {
                mapWindow.Browser.DocumentText = Maps.CreateBlank();
                return;
            }
            if (loadMode == 0)
            {
                mapWindow.Browser.Refresh();
            }
            else if (loadMode == 1)
            {
                // The new page is built from a fixed LocationData passed to Maps.CreateOpenLayers.
                mapWindow.Browser.DocumentText = Maps.CreateOpenLayers(new LocationData(DateTime.Now, 139.754813, 35.67773, string.Empty, 0d, 0d, true, true, 99, 0d));
            }
            try
            {
                // Messages are pumped until the browser is idle and its state is Complete, so the
                // layer calls below run only after the page has loaded. Other UI events can run
                // during this loop, and any error is only logged.
                do
                {
                    Application.DoEvents();
                } while (mapWindow.Browser.IsBusy || mapWindow.Browser.ReadyState != WebBrowserReadyState.Complete);
            }
            catch (Exception ex)
            {
                Log.Write(ex.ToString());
            }
            // Old layers are removed first, then position layers and current markers are
            // recreated. The route and events are added only when location data exists, and the
            // map centres on the first point of the first set.
            Maps.RemoveLayers(mapWindow.Browser);
            Maps.CreatePositionLayers(mapWindow.Browser);
            Maps.LoadCurrentMarker(CurrentMarkers, CurrentMarkerGmap_Disable, mapWindow.Browser);
            if (initLocationDatas.Count > 0)
            {
                Maps.AddLayersToMap(initLocationDatas, dcfLists.Events, dcfLists.StartFiles, mapWindow.Browser);
                if (initLocationDatas[0].Datas.Count > 0)
                {
                    Maps.SetMapCenter(initLocationDatas[0].Datas[0], mapWindow.Browser);
                }
            }
        }

        public void RefreshPlayList(string baseFolder_)
        {
            try
            {
                // Drive selection and menus stay locked for the whole reload; the finally block
                // unlocks them even if a step throws.
                comboBox_Drives.Enabled = fileMenuItem.Enabled = settingMenuItem.Enabled = helpMenuItem.Enabled = false;
                ResetDatas();
                try
                {
                    // For a path starting with a drive letter, WNetGetConnection returns 0 when
                    // the drive is mapped to a network share. The path is then rewritten to the
                    // remote name plus the rest of the path, so Z:\Video becomes the remote name
                    // combined with Video. Other paths are used unchanged.
                    if (baseFolder_.Length > 2 && baseFolder_[1] == ':')
                    {
                        StringBuilder remoteName = new StringBuilder(2048);
                        int length = remoteName.Capacity;
                        if (WNetGetConnection(baseFolder_.Substring(0, 2), remoteName, ref length) == 0)
                        {
                            string relativePath = Path.GetFullPath(baseFolder_).Substring(Path.GetPathRoot(baseFolder_).Length);
                            baseFolder_ = Path.Combine(remoteName.ToString().TrimEnd(), relativePath);
                            Log.Write("指定フォルダをUNCパス{0}に置き換え", baseFolder_);
                        }
                    }
                    else
                    {
                        Log.Write("フォルダの長さが2未満のため処理をスキップ");
                    }
                    baseFolder = baseFolder_;
                    // Rear lists are derived from the front lists, so they are built after them.
                    dcfLists.Videos = fileTreat.GetFileLists(baseFolder, FileTreat.LIST_TARGET.VIDEO);
                    dcfLists.RearVideos = fileTreat.GetRearFiles(dcfLists.Videos);
                    dcfLists.Pictures = fileTreat.GetFileLists(baseFolder, FileTreat.LIST_TARGET.PICTURE);
                    dcfLists.RearPictures = fileTreat.GetRearFiles(dcfLists.Pictures);
                    // With rear files, the front/rear button is enabled, and picture-in-picture is
                    // enabled only when the player supports several screens. In that case a
                    // combined layout calls LimitSpeed. Without that support, FRONT_REAR falls
                    // back to FRONT and REAR_FRONT to REAR.
                    if (dcfLists.RearVideos.Count > 0 || dcfLists.RearPictures.Count > 0)
                    {
                        ButtonFrontRear.Enabled = true;
                        buttonPinP.Enabled = player.SupportMultiScreen;
                        if (player.SupportMultiScreen)
                        {
                            VideoPlayer.PLAYERSCREEN screen = player.PlayerScreen;
                            if (screen == VideoPlayer.PLAYERSCREEN.FRONT_REAR || screen == VideoPlayer.PLAYERSCREEN.REAR_FRONT)
                            {
                                LimitSpeed();
                            }
                        }
                        else
                        {
                            switch (player.PlayerScreen)
                            {
                                case VideoPlayer.PLAYERSCREEN.FRONT_REAR:
                                    player.PlayerScreen = VideoPlayer.PLAYERSCREEN.FRONT;
                                    break;
                                case VideoPlayer.PLAYERSCREEN.REAR_FRONT:
                                    player.PlayerScreen = VideoPlayer.PLAYERSCREEN.REAR;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Without rear files, a rear-first layout moves to a front-first one, and
                        // the picture window is kept in step. FRONT_REAR and FRONT are left as
                        // they are.
                        buttonPinP.Enabled = ButtonFrontRear.Enabled = false;
                        ButtonFrontRear.NormalBackGroundImage = Resources.bt_CamFront;
                        VideoPlayer.PLAYERSCREEN screen = player.PlayerScreen;
                        if (screen == VideoPlayer.PLAYERSCREEN.REAR_FRONT)
                        {
                            if (player.SupportMultiScreen)
                            {
                                player.PlayerScreen = VideoPlayer.PLAYERSCREEN.FRONT_REAR;
                                picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT_REAR;
                            }
                            else
                            {
                                player.PlayerScreen = VideoPlayer.PLAYERSCREEN.FRONT;
                                picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT;
                            }
                        }
                        else if (screen == VideoPlayer.PLAYERSCREEN.REAR)
                        {
                            player.PlayerScreen = VideoPlayer.PLAYERSCREEN.FRONT;
                            picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT;
                        }
                    }
                }
                catch
                {
                    // A failure while listing files only prints a message; loading continues with
                    // whatever lists were filled.
                    Console.WriteLine(Resources.STRING_NO_FILE);
                }
                // This fills initLocationDatas, locationDataList and chartDataList from the info
                // files; LoadPage and GetDataOfCurrentCED read them later.
                dataCreate.GetDatasFromAllCed(ref dcfLists, out initLocationDatas, out locationDataList, out chartDataList);
                try
                {
                    fileTreat.AddPlayList(ref player, ref dcfLists, true);
                    playlistWindow.LoadFiles(dcfLists.Videos, dcfLists.RearVideos);
                    playlistWindow.LoadPictures(dcfLists.Pictures, dcfLists.RearPictures);
                    playlistWindow.LoadEvents(dcfLists.Events, dcfLists.RearVideos);
                }
                catch (Exception ex)
                {
                    Log.Write("プレイリスト一覧への追加でエラー : {0}", ex);
                }
                // Mode -1 redraws layers on the page already shown, without reloading it or
                // checking the network.
                LoadPage(-1);
                player.Play();
                Player_StatusChange(null, null);
            }
            finally
            {
                comboBox_Drives.Enabled = fileMenuItem.Enabled = settingMenuItem.Enabled = helpMenuItem.Enabled = true;
            }
        }

        private void ResetDatas()
        {
            // Playback stops before the playlist and data are cleared. Every per-file array and
            // list is replaced with an empty one, and the chart, gauges and labels are reset to
            // zero.
            Button_Stop_Click(null, null);
            player.ClearPlayList();
            previousFilePath = null;
            playlistWindow.ExitToNormalMode();
            dcfLists.Clear();
            chartData = new ChartData[0];
            locationData = new LocationData[0];
            initLocationDatas = new List<LocationDataSet>();
            locationDataList = new List<LocationDataSet>();
            chartDataList = new List<ChartDataSet>();
            ClearChart();
            lineOnChart.Visible = false;
            picBoxSpeedMeter.Image = null;
            picboxScope.Image = null;
            SetLabelInfo(new ChartData(0L, 0d, 0d, 0d, 0d));
        }

        private void GetDataOfCurrentCED(string fileName_)
        {
            string infoFilePath;
            // A name missing from the video list returns at once, leaving the previous file's data
            // and chart in place.
            if (dcfLists.Videos.ContainsKey(fileName_))
            {
                infoFilePath = dcfLists.Videos[fileName_].InfoFilePath;
            }
            else
            {
                Console.WriteLine("infoファイルのパス取得失敗");
                return;
            }
            locationData = new LocationData[0];
            chartData = new ChartData[0];
            ClearChart();
            if (File.Exists(infoFilePath))
            {
                labelDCFNo.Text = Path.GetFileName(infoFilePath) + " Found";
                // Rows come from the lists filled by RefreshPlayList and are matched by info-file
                // path; chart rows pass through dataCreate.GetChartDatas first.
                LocationDataSet locationSet = locationDataList.FirstOrDefault(dat => dat.Path == infoFilePath);
                if (locationSet != null)
                {
                    locationData = locationSet.Datas.ToArray();
                }
                ChartDataSet chartSet = chartDataList.FirstOrDefault(dat => dat.Path == infoFilePath);
                if (chartSet != null)
                {
                    chartData = dataCreate.GetChartDatas(chartSet.Datas).ToArray();
                }
                double length = player.MediaLength;
                // Rows beyond the media length are dropped at ten per unit of MediaLength: a
                // length of 60 keeps indices 0 to 600, which is 601 rows.
                locationData = locationData.Where((d, ind) => ind <= length * 10d).ToArray();
                chartData = chartData.Where((d, ind) => ind <= length * 10d).ToArray();
                if (chartData.Count() > 0)
                {
                    DrawChart(chartData);
                }
            }
            else
            {
                labelDCFNo.Text = Path.GetFileName(infoFilePath) + " Not Found";
                SetLabelInfo(new ChartData(0L, 0d, 0d, 0d, 0d));
                // A missing info file still draws one zero point so the chart area gets its
                // styling, and the speed meter is reset to 0.
                DrawChart(new ChartData[] { new ChartData(0L, 0d, 0d, 0d, 0d) });
                DrawSpeedMeter(0d, true);
            }
        }

        private void DrawChart(ChartData[] chDatas)
        {
            // Maxima start at -5 and minima at 5. With no rows, every limit keeps its starting
            // value, maxVal becomes 5, and none of the acceleration presets apply.
            double xMax = -5d;
            double yMax = -5d;
            double zMax = -5d;
            double xMin = 5d;
            double yMin = 5d;
            double zMin = 5d;
            double spMax = -10d;
            foreach (ChartData data in chDatas)
            {
                if (data.XValue > xMax)
                {
                    xMax = data.XValue;
                }
                if (data.XValue < xMin)
                {
                    xMin = data.XValue;
                }
                if (data.YValue > yMax)
                {
                    yMax = data.YValue;
                }
                if (data.YValue < yMin)
                {
                    yMin = data.YValue;
                }
                if (data.ZValue > zMax)
                {
                    zMax = data.ZValue;
                }
                if (data.ZValue < zMin)
                {
                    zMin = data.ZValue;
                }
                if (data.Speed > spMax)
                {
                    spMax = data.Speed;
                }
                // Every point is added with X 0, which the chart control places by point order
                // starting at 1; MoveLineOnChartPosition relies on this by using index + 1.
                chartAccel.Series[0].Points.Add(new DataPoint(0d, data.XValue));
                chartAccel.Series[1].Points.Add(new DataPoint(0d, data.YValue));
                chartAccel.Series[2].Points.Add(new DataPoint(0d, data.ZValue));
                chartAccel.Series[3].Points.Add(new DataPoint(0d, data.Speed));
            }
            // maxVal is the largest absolute G on any axis; the minima enter through Math.Abs.
            double maxVal = new List<double>() { xMax, yMax, zMax, Math.Abs(xMin), Math.Abs(yMin), Math.Abs(zMin) }.Max();
            // Presets are tried from largest to smallest, and each applies only when maxVal fits,
            // so the smallest fitting range wins. For example, maxVal 1.7 ends at ±2 with interval
            // 1. Above 4, the acceleration axis keeps its previous scale.
            Action<double> setAccelAxis = d =>
            {
                if (maxVal <= d)
                {
                    chartAccel.ChartAreas[0].AxisY.Maximum = d;
                    chartAccel.ChartAreas[0].AxisY.Interval = d / 2d;
                    chartAccel.ChartAreas[0].AxisY.Minimum = -d;
                }
            };
            // Speed uses the same scheme with 240, 180 and 120 on the secondary axis: a top speed
            // of 150 gives a maximum of 180 with interval 45. The minimum is not set here.
            Action<double> setSpeedAxis = d =>
            {
                if (spMax <= d)
                {
                    chartAccel.ChartAreas[0].AxisY2.Maximum = d;
                    chartAccel.ChartAreas[0].AxisY2.Interval = d / 4d;
                }
            };
            setAccelAxis(4d);
            setAccelAxis(3d);
            setAccelAxis(2d);
            setAccelAxis(1d);
            setSpeedAxis(240d);
            setSpeedAxis(180d);
            setSpeedAxis(120d);
            chartAccel.ChartAreas[0].BackColor = Color.FromArgb(51, 191, 220, 255);
            chartAccel.ChartAreas[0].BackSecondaryColor = Color.FromArgb(25, 0, 0, 0);
            chartAccel.ChartAreas[0].BackGradientStyle = GradientStyle.LeftRight;
            // ValueToPixelPosition can throw before the chart has been laid out, and then the
            // marker line is hidden. With no points, the line is shown at its previous position.
            if (chartAccel.Series[0].Points.Count > 0)
            {
                try
                {
                    lineOnChart.Left = (int)chartAccel.ChartAreas[0].AxisX.ValueToPixelPosition(0d);
                }
                catch
                {
                    lineOnChart.Visible = false;
                    return;
                }
            }
            lineOnChart.Visible = true;
        }

        private void ClearChart()
        {
            foreach (Series series in chartAccel.Series)
            {
                series.Points.Clear();
            }
            // Both gradient colours are set to the same gray, so the empty chart looks flat.
            chartAccel.ChartAreas[0].BackColor = chartAccel.ChartAreas[0].BackSecondaryColor = Color.FromArgb(66, 66, 66);
            chartAccel.ChartAreas[0].BackGradientStyle = GradientStyle.None;
            lineOnChart.Visible = false;
        }

        private void MoveLineOnChartPosition(int index)
        {
            VideoPlayer.PLAYSTATE state = player.PlayState;
            // The line is shown only while playing or paused with a non-negative index; index + 1
            // is the chart position of that record.
            if (index >= 0 && (state == VideoPlayer.PLAYSTATE.PLAYING || state == VideoPlayer.PLAYSTATE.PAUSED))
            {
                lineOnChart.Left = (int)chartAccel.ChartAreas[0].AxisX.ValueToPixelPosition(index + 1d);
                lineOnChart.Visible = true;
                return;
            }
            lineOnChart.Visible = false;
        }

        private void SetTimeDisplay(double playPosition_, double mediaLength_)
        {
            VideoPlayer.PLAYSTATE state = player.PlayState;
            if (state == VideoPlayer.PLAYSTATE.STOPPED || state == VideoPlayer.PLAYSTATE.NONE)
            {
                labelTimeDisplay.Text = "--:--:--/--:--:--";
            }
            else
            {
                // playPosition_ is divided by 1000 while mediaLength_ is used as given, so the
                // position arrives in thousandths of mediaLength_'s unit. A non-positive length
                // shows placeholders.
                labelTimeDisplay.Text = mediaLength_ > 0d
                    ? DataTrans.ToTimeString(playPosition_ / 1000d) + "/" + DataTrans.ToTimeString(mediaLength_)
                    : "--:--:--/--:--:--";
            }
            // Refresh repaints the label at once instead of waiting for the next paint cycle.
            labelTimeDisplay.Refresh();
        }

        private void SetLabelInfo(ChartData chData)
        {
            if (chData == null)
            {
                labelGXInfo.Text = labelGYInfo.Text = labelGZInfo.Text = labelSpeedInfo.Text = string.Empty;
                return;
            }
            labelGXInfo.Text = string.Format(Resources.STRING_GRAPH_GX, chData.XValue);
            labelGYInfo.Text = string.Format(Resources.STRING_GRAPH_GY, chData.YValue);
            labelGZInfo.Text = string.Format(Resources.STRING_GRAPH_GZ, chData.ZValue);
            // Speed is floored to one decimal, so 57.89 shows as 57.8.
            labelSpeedInfo.Text = string.Format(Resources.STRING_GRAPH_SPEED, Math.Floor(chData.Speed * 10d) / 10d);
        }

        private void DrawSpeedMeter(double speed, bool isValid = true)
        {
            // Settings.SpeedUnit picks the dial image: false uses the first and true the second.
            Bitmap meterBmp = !Settings.SpeedUnit ? speedMeterBmps[0] : speedMeterBmps[1];
            // The needle turns 270 degrees over 180 units of speed, centred at 90: speed 0 gives
            // -135, 90 gives 0 and 180 gives 135. The angle is capped at 270, which speed 270
            // reaches.
            using (Bitmap needleBmp = ImageProcess.RotateBmp(speedNeedleBmp, Math.Min(270f, (float)(speed - 90d) / 180f * 270f)))
            using (Bitmap textBmp = new Bitmap(meterBmp.Width, meterBmp.Height))
            using (Graphics g = Graphics.FromImage(textBmp))
            using (Font font = new Font("Arial", 21.24f, FontStyle.Regular))
            {
                // The digits are truncated, not rounded, and centred on a transparent layer the
                // size of the dial, one pixel below centre.
                string speedText = ((int)speed).ToString();
                SizeF textSize = g.MeasureString(speedText, font);
                g.DrawString(speedText, font, Brushes.White, new Point((int)((textBmp.Width - textSize.Width) / 2f), (int)((textBmp.Height - textSize.Height) / 2f) + 1));
                // The new composite replaces the old image before the old one is disposed, so the
                // picture box never holds a disposed bitmap. The usings free the needle and text
                // layers, since OverlayBmp draws them onto its own bitmap.
                Image previous = picBoxSpeedMeter.Image;
                picBoxSpeedMeter.Image = ImageProcess.OverlayBmp(meterBmp, new Bitmap[] { needleBmp, textBmp });
                previous?.Dispose();
            }
        }

        private void DrawScope(int index)
        {
            // This uses the same swap-then-dispose order as the speed meter. The scale comes from
            // scopeMaxValue, and an index outside chartData draws only the grid.
            Image previous = picboxScope.Image;
            picboxScope.Image = ImageProcess.GetScopeImage(chartData, index, scopeMaxValue, picboxScope.Size);
            previous?.Dispose();
        }

        private void ShowFolderDialog()
        {
            folderDialog.ShowNewFolderButton = false;
            try
            {
                // The dialog starts at the first subfolder of the backup path, or at the path
                // itself when it has no subfolders. If the path cannot be read, the error is
                // logged and the dialog keeps its previous selection.
                string[] directories = Directory.GetDirectories(Settings.BackupPath);
                folderDialog.SelectedPath = directories.Length != 0 ? directories[0] : Settings.BackupPath;
            }
            catch (Exception ex)
            {
                Log.Write("指定フォルダが無い : {0}", ex);
            }
            if (folderDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            // Choosing a folder named DCIM loads its parent instead.
            if (Path.GetFileName(folderDialog.SelectedPath) == "DCIM")
            {
                folderDialog.SelectedPath = Path.GetDirectoryName(folderDialog.SelectedPath);
            }
            // Clears the drive combo's selection, since the folder came from the dialog.
            comboBox_Drives.SelectedIndex = -1;
            Log.Write("フォルダ{0}を選択", folderDialog.SelectedPath);
            RefreshPlayList(folderDialog.SelectedPath);
        }

        private void ShowBackupWindow()
        {
            // Backup needs at least one loaded video or picture. Playback stops and the playlist
            // leaves any special mode before the modal window opens on copies of the file lists.
            if (dcfLists.Videos.Count() == 0 && dcfLists.Pictures.Count() == 0)
            {
                MessageBox.Show(Resources.STRING_ERROR_NO_DATA_LOADED);
                return;
            }
            playlistWindow.ExitToNormalMode();
            player.Stop();
            List<DCFInfo> videos = new List<DCFInfo>(dcfLists.Videos.Values);
            List<DCFInfo> pictures = new List<DCFInfo>(dcfLists.Pictures.Values);
            using (BackupWindow backupWindow = new BackupWindow(videos, pictures, dcfLists.RearVideos, dcfLists.RearPictures, baseFolder))
            {
                backupWindow.ShowDialog();
            }
        }

        private void ExportToKmz()
        {
            // Export requires loaded videos and stops playback first.
            if (dcfLists.Videos.Count() == 0)
            {
                MessageBox.Show(Resources.STRING_ERROR_NO_DATA_LOADED);
                return;
            }
            player.Stop();
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = Resources.STRING_KMZ_FILTER;
                dialog.DefaultExt = ".kmz";
                dialog.OverwritePrompt = true;
                dialog.AddExtension = true;
                if (dialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                KmlCreate kmlCreate = new KmlCreate();
                // The extension is compared exactly, so only a lowercase .kmz produces a zip; any
                // other name is written as plain KML.
                bool isKmz = Path.GetExtension(dialog.FileName) == ".kmz";
                kmlCreate.CreateKml(dialog.FileName, initLocationDatas, dcfLists.Events, isKmz);
                MessageBox.Show(Resources.STRING_KML_CREATED);
            }
        }

        private bool SetLanguage(string locale)
        {
            try
            {
                // Returns true only when the UI culture actually changes. An unknown locale throws
                // in the CultureInfo constructor and returns false. The new LCID is stored in
                // Settings, which RestartApp writes out.
                int currentLcid = Thread.CurrentThread.CurrentUICulture.LCID;
                CultureInfo culture = new CultureInfo(locale, false);
                if (currentLcid == culture.LCID)
                {
                    return false;
                }
                Thread.CurrentThread.CurrentUICulture = culture;
                Settings.LCID = culture.LCID;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool SetSpeedUnit(int value)
        {
            try
            {
                // Convert.ToBoolean maps 0 to false and any other integer to true.
                Settings.SpeedUnit = Convert.ToBoolean(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void RestartApp()
        {
            // Settings are written before the new process starts, and the culture name from
            // Settings.LCID is its argument. This form closes once the new process has been
            // started.
            new XmlParser().WriteXml(Settings);
            using (Process process = new Process())
            {
                process.StartInfo.FileName = Application.ExecutablePath;
                process.StartInfo.Arguments = new CultureInfo(Settings.LCID, false).Name;
                process.Start();
                Close();
            }
        }

        public static MainForm Instance
        {
            // Static accessor for the shared main form reference held in mainForm.
            get { return mainForm; }
            set { mainForm = value; }
        }

        public static LogWriter Log
        {
            // Static accessor for the shared log writer held in log; ImageProcess checks it for
            // null before writing.
            get { return log; }
            set { log = value; }
        }

        public PictureWindow PicWindow
        {
            // Exposes the embedded picture window that AttachPictureboxToWindow docks and
            // DetachPictureboxFromWindow requires.
            get { return picWindow; }
            set { picWindow = value; }
        }
    }
}
