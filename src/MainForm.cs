using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using MPlayer_FormVer.ChildForms;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;
using LogWriter = DsPlayer.LogWriter;
using VIDEOP = DsPlayer.VideoPlayer;
using LOCATIONDATA = MPlayer_FormVer.DataClass.LocationData;
using CHARTDATA = MPlayer_FormVer.DataClass.ChartData;
using markerE = MPlayer_FormVer.Properties.Resources;
using audioFile = System.String;
using videoFile = System.String;

namespace MPlayer_FormVer
{
    /// <summary>
    /// Main_formクラス
    /// </summary>
    public partial class MainForm : Form, IMessageFilter
    {
        FileVersionInfo version = System.Diagnostics.FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

        #region constructor

        public MainForm(string locale = null)
        {
            busy = true;
            settings = new XmlParser.Settings();
            dcfLists = new VideoStillLists();
            fileTreat = new FileTreat();
            dataCreate = new DataCreate();
            initLocationDatas = new List<LocationDataSet>();
            locationDataList = new List<LocationDataSet>();
            chartDataList = new List<ChartDataSet>();
            locationData = new LOCATIONDATA[0];
            chartData = new CHARTDATA[0];
            multiply = 1;
            centerRateX = 0.5;
            centerRateY = 0.5;
            trackBarIsAuto = true;
            previousFilePath = string.Empty;
            playbackSpeed = 1;
            sliderTimer = new System.Windows.Forms.Timer() { Interval = 200 };
            scopeMaxValue = 0.5;
            speedMeterBmps = new Bitmap[2];

            // デザイナファイルの InitializeComponent メソッド
            this.InitializeComponent();

            Graphics gDpi = Graphics.FromHwnd(this.Handle);
            CurrentDpi = gDpi.DpiY;            // 現在の表示DPIを取得
            FontMulti = 96.00f / CurrentDpi; // 96dpi（100%表示）を基準に拡大率を算出
            var menuItemList = new List<System.Windows.Forms.ToolStripMenuItem>() {
                fileMenuItem, settingMenuItem ,languageMenuItem ,speedUnitMenuItem ,helpMenuItem
            };
            foreach (var item in menuItemList)
            {
                item.Font = new Font(item.Font.Name, item.Font.Size * FontMulti);
            }
            var labelList = new List<System.Windows.Forms.Control>()
            {
                labelGXInfo, labelGYInfo, labelGZInfo, labelSpeedInfo, label_PlayState, labelTimeDisplay,
                buttonScale, buttonShowMap, comboBox_Drives
            };
            foreach (var item in labelList)
            {
                item.Font = new Font(item.Font.Name, item.Font.Size * FontMulti);
            }
            var statusLabelList = new List<System.Windows.Forms.ToolStripStatusLabel>()
            {
                labelFileName, labelDCFNo
            };
            foreach (var item in statusLabelList)
            {
                item.Font = new Font(item.Font.Name, item.Font.Size * FontMulti);
            }

            this.DoubleBuffered = true;
            mainForm = this;
            Application.AddMessageFilter(this);

            /////////////////////////////////////////////////////////////////////////////////////////
            // 設定ファイル群の読み込み
            // ApplicationData 配下にアプリケーション名のフォルダを作成し
            AppFilesPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DALDADOR_J");
            if (!Directory.Exists(AppFilesPath))
            {
                Directory.CreateDirectory(AppFilesPath);
            }

            new XmlParser().ReadXml(ref settings);

            // デバッグログ開始
            log = new LogWriter((LogWriter.OUTPUT_DEST)settings.DebugOut, Path.Combine(AppFilesPath, "MF.log"));
            Log.Write("settings.xml read process end");
            // 1. 引数の言語設定をアプリケーションのカルチャ情報に登録
            CultureInfo cInfo;
            if (string.IsNullOrEmpty(locale))
            {
                cInfo = new CultureInfo("ja-JP", false);
                Thread.CurrentThread.CurrentUICulture = cInfo;
                Settings.LCID = Thread.CurrentThread.CurrentUICulture.LCID;
            }
            else
            {
                cInfo = new CultureInfo(locale, false);
                Thread.CurrentThread.CurrentUICulture = cInfo;
                Settings.LCID = Thread.CurrentThread.CurrentUICulture.LCID;
            }
            // 2. メニューから言語設定や速度表示単位のメニューを削除
            displayMenuItem.DropDownItems.Remove(languageMenuItem);
            displayMenuItem.DropDownItems.Remove(speedUnitMenuItem);
            // 3. メニューから表示設定を削除
            menuStrip.Items.Remove(displayMenuItem);
            DateFmt = Resources.FORMAT_DATE;
            TimeFmt = Resources.FORMAT_TIME;
            DTFmt = Resources.FORMAT_DATETIME;
            DTFmtFile = Resources.FORMAT_DATETIME_FILE;
            Log.Write("Language & CultureInfo OK");

            // USB接続ドライブ状態の変化通知を登録
            RegisterChangeNotify();
            Log.Write("RegisterChangeNotify OK");

            menuStrip.Items.Insert(1, new ToolStripControlHost(comboBox_Drives));
            Text = Resources.STRING_APPNAME;

            // メニュー文字列表示
            fileMenuItem.Text = Resources.STRING_MENU_FILE;
            settingMenuItem.Text = Resources.STRING_MENU_SETTING;
            recorderSettingMenuItem.Text = Resources.STRING_MENU_DRV_SETTING;
            displayMenuItem.Text = Resources.STRING_MENU_DISPLAY;
            languageMenuItem.Text = Resources.STRING_MENU_LANGUAGE;
            speedUnitMenuItem.Text = Resources.STRING_SP_UNIT;
            helpMenuItem.Text = Resources.STRING_MENU_HELP;

            // FILE menu
            seleDirMenuItem.Text = Resources.STRING_MENU_BROWSE_FOLDER;
            backupMenuItem.Text = Resources.STRING_MENU_BACKUP;
            deleteMenuItem.Text = Resources.STRING_MENU_DELETE;
            protectMenuItem.Text = Resources.STRING_MENU_PROTECT;
            exportKmzMenuItem.Text = Resources.STRING_MENU_EXPORTTOKMZ;
            exitAppMenuItem.Text = Resources.STRING_MENU_EXIT_APP;
            kmhMenuItem.Text = Resources.STRING_SP_KMH;
            mphMenuItem.Text = Resources.STRING_SP_MPH;

            // HELP Menu
            versionMenuItem.Text = Resources.STRING_MENU_ABOUT_APP;

            buttonShowMap.Text = Resources.STRING_MAP + "  ";     // 右余白を開ける

            Log.Write("Text resource dispatch OK");

            // カレントマーカー画像データの作成
            CurrentMarkers = new List<string>();
            // カレントマーカー画像データの作成：GPS信頼性低
            CurrentMarkerGmap_Disable = new List<string>();
            {
                Size s = Resources.CurrentPos_Gmap.Size;
                int maxDegrees = 72;    // 遠心重力計算で72方向に矢印を向けているため、その分の向きに対応
                // GPS信頼性高
                using (var bmp1 = new Bitmap(s.Width, s.Height))
                {
                    using (Graphics g1 = Graphics.FromImage(bmp1))
                    {
                        g1.DrawImage(Resources.CurrentPos_Gmap, new Rectangle(0, 0, bmp1.Width, bmp1.Height));
                        for (int i = 0; i < maxDegrees; i++) CurrentMarkers.Add(ImageProcess.GetBase64FromImage(ImageProcess.RotateBmp(bmp1, i * (360f / maxDegrees)), ImageFormat.Png));
                    }
                }
                // GPS信頼性低
                using (var bmp1 = new Bitmap(s.Width, s.Height))
                {
                    using (Graphics g1 = Graphics.FromImage(bmp1))
                    {
                        g1.DrawImage(Resources.CurrentPos_Gmap_Disable, new Rectangle(0, 0, bmp1.Width, bmp1.Height));
                        for (int i = 0; i < maxDegrees; i++) CurrentMarkerGmap_Disable.Add(ImageProcess.GetBase64FromImage(ImageProcess.RotateBmp(bmp1, i * (360f / maxDegrees)), ImageFormat.Png));
                    }
                }
            }
            FileStartMarkerB64 = ImageProcess.GetBase64FromImage(Resources.fileStartMarker, null);

            EventMarkerB64 = new List<string>()
            {
                string.Empty,   // 使われない index=0 番は空白にしておく
                ImageProcess.GetBase64FromImage(Resources.manual, null),
                ImageProcess.GetBase64FromImage(Resources.Accident, null),
                ImageProcess.GetBase64FromImage(Resources.Parking, null)
            };

            GlobeMarkerB64 = ImageProcess.GetBase64FromImage(Resources.zoomGlobe, null);

            Log.Write("Image resource dispatch OK");

            // タイマー登録
            RegistTimer();

            // メインタイマー開始
            CtrlTimer(TimerActions.TIMER_START);
            Log.Write("Timer start OK");

            // チャート設定
            {
                lineOnChart.BackColor = Color.FromArgb(147, 147, 147);
                lineOnChart.Visible = false;
                chartAccel.BackColor = Color.Transparent;
                chartAccel.AntiAliasing = AntiAliasingStyles.None;
                chartAccel.ChartAreas.Clear();
                chartAccel.ChartAreas.Add(new ChartArea());
                chartAccel.ChartAreas[0].BackColor = chartAccel.ChartAreas[0].BackSecondaryColor = Color.FromArgb(66, 66, 66);
                chartAccel.ChartAreas[0].BackGradientStyle = GradientStyle.LeftRight;
                chartAccel.ChartAreas[0].Position.Width = chartAccel.ChartAreas[0].Position.Height = 96;
                chartAccel.ChartAreas[0].Position.X = chartAccel.ChartAreas[0].Position.Y = 2f;
                var accelAxis = chartAccel.ChartAreas[0].AxisY;
                var accelAxisX = chartAccel.ChartAreas[0].AxisX;
                var speedAxis = chartAccel.ChartAreas[0].AxisY2;
                var speedAxisX = chartAccel.ChartAreas[0].AxisX2;
                var leftAxis = chartAccel.ChartAreas[0].AxisY;
                var rightAxis = chartAccel.ChartAreas[0].AxisY2;
                accelAxis.LineColor = accelAxisX.LineColor =
                speedAxis.LineColor = speedAxisX.LineColor =
                leftAxis.TitleForeColor = rightAxis.TitleForeColor =
                leftAxis.MajorTickMark.LineColor = rightAxis.MajorTickMark.LineColor = Color.FromArgb(149, 149, 149);
                chartAccel.ChartAreas[0].AxisY.MajorTickMark.Size = chartAccel.ChartAreas[0].AxisY2.MajorTickMark.Size = 0.4f;
                chartAccel.ChartAreas[0].AxisY.Crossing = chartAccel.ChartAreas[0].AxisY2.Crossing = 0;
                using (Font f = new Font("Arial", 8.5f * FontMulti) { })
                    chartAccel.ChartAreas[0].AxisY.TitleFont = chartAccel.ChartAreas[0].AxisY2.TitleFont = (Font)f.Clone();
                chartAccel.ChartAreas[0].AxisY.Title = Resources.STRING_G;
                chartAccel.ChartAreas[0].AxisY2.Title = Settings.SpeedUnit ? Resources.STRING_SP_MILE : Resources.STRING_SP;

                var leftAxisWithLabelStyle = chartAccel.ChartAreas[0].AxisY;
                var rightAxisWithLabelStyle = chartAccel.ChartAreas[0].AxisY2;
                rightAxisWithLabelStyle.TitleAlignment = leftAxisWithLabelStyle.TitleAlignment = StringAlignment.Near;

                chartAccel.ChartAreas[0].AxisY.Interval = 0.5;
                chartAccel.ChartAreas[0].AxisY2.Interval = 20;

                var gyMajorGrid = chartAccel.ChartAreas[0].AxisY.MajorGrid;
                var speedMajorGrid = chartAccel.ChartAreas[0].AxisY2.MajorGrid;
                chartAccel.ChartAreas[0].AxisX.MajorGrid.Enabled =
                chartAccel.ChartAreas[0].AxisX2.MajorGrid.Enabled =
                speedMajorGrid.Enabled =
                gyMajorGrid.Enabled = false;
                chartAccel.Series[0].ChartType = chartAccel.Series[1].ChartType =
                chartAccel.Series[2].ChartType = chartAccel.Series[3].ChartType = SeriesChartType.FastLine;
                chartAccel.Series[3].YAxisType = AxisType.Secondary;

                var leftAxisLabel = chartAccel.ChartAreas[0].AxisY.LabelStyle;
                var roghtAxisLabel = chartAccel.ChartAreas[0].AxisY2.LabelStyle;
                var topAxisLabel = chartAccel.ChartAreas[0].AxisX.LabelStyle;
                var bottomAxisLabel = chartAccel.ChartAreas[0].AxisX2.LabelStyle;
                roghtAxisLabel.Enabled = leftAxisLabel.Enabled = true;
                bottomAxisLabel.Enabled = topAxisLabel.Enabled = false;
                chartAccel.ChartAreas[0].AxisY.LabelStyle.ForeColor = chartAccel.ChartAreas[0].AxisY2.LabelStyle.ForeColor = Color.FromArgb(149, 149, 149);
                using (Font f = new Font("Arial", 8.5f) { })
                    chartAccel.ChartAreas[0].AxisY.LabelStyle.Font = chartAccel.ChartAreas[0].AxisY2.LabelStyle.Font = (Font)f.Clone();
                labelGXInfo.ForeColor = chartAccel.Series[0].Color = Color.FromArgb(255, 106, 236, 247);
                labelGYInfo.ForeColor = chartAccel.Series[1].Color = Color.FromArgb(255, 139, 153, 255);
                labelGZInfo.ForeColor = chartAccel.Series[2].Color = Color.FromArgb(255, 248, 153, 144);
                labelSpeedInfo.ForeColor = chartAccel.Series[3].Color = Color.FromArgb(255, 149, 149, 149);
                Log.Write("Chart setting OK");
            }

            // プレイヤー設定
            {
                int vrenderFront = settings.VrenderFront;
                int vrenderRear = settings.VrenderRear;
                if (vrenderFront == 0 && vrenderRear == 0)
                    vrenderRear = 30;
                player = new VIDEOP(panel_MediaPlayer, (LogWriter.OUTPUT_DEST)settings.DebugOut, Path.Combine(AppFilesPath, "DSP.log"), Application.StartupPath, vrenderFront, vrenderRear);
                player.MediaChanged += new EventHandler(WMP_MediaChange);
                player.StatusChanged += new EventHandler(WMP_StatusChange);
                player.MediaErrorOccured += new EventHandler(MediaErrorOccured);
                player.DoubleClicked += new EventHandler(WMP_DoubleClicked);
                player.Volume = settings.Volume;

                // 映像表示画面の初期化
                if (player.SupportMultiScreen)
                {
                    player.PlayerScreen = VIDEOP.PLAYERSCREEN.FRONT; // 初期表示時は前面モードで開始
                    flipMenuItem.Enabled = true;
                }
                else
                {
                    player.PlayerScreen = VIDEOP.PLAYERSCREEN.SINGLE;
                    flipMenuItem.Enabled = false;
                }
                switch (player.PlayerScreen)
                {
                    case VIDEOP.PLAYERSCREEN.FRONT:
                        ButtonFrontRear.BackgroundImage = ButtonFrontRear.NormalBackGroundImage = Resources.bt_CamFront;
                        ButtonFrontRear.PressedBackGroundImage = Resources.bt_CamFront_press;
                        buttonPinP.BackgroundImage = buttonPinP.NormalBackGroundImage = Resources.bt_PipOn;
                        buttonPinP.PressedBackGroundImage = Resources.bt_PipOn_press;
                        break;
                    case VIDEOP.PLAYERSCREEN.REAR:
                        ButtonFrontRear.BackgroundImage = ButtonFrontRear.NormalBackGroundImage = Resources.bt_CamRear;
                        ButtonFrontRear.PressedBackGroundImage = Resources.bt_CamRear_press;
                        buttonPinP.BackgroundImage = buttonPinP.NormalBackGroundImage = Resources.bt_PipOn;
                        buttonPinP.PressedBackGroundImage = Resources.bt_PipOn_press;
                        break;
                    case VIDEOP.PLAYERSCREEN.SINGLE:
                        ButtonFrontRear.BackgroundImage = ButtonFrontRear.NormalBackGroundImage = Resources.bt_CamFront;
                        ButtonFrontRear.PressedBackGroundImage = Resources.bt_CamFront_press;
                        buttonPinP.BackgroundImage = buttonPinP.NormalBackGroundImage = Resources.bt_PipOff;
                        buttonPinP.PressedBackGroundImage = Resources.bt_PipOff_press;
                        break;
                    case VIDEOP.PLAYERSCREEN.PINP:
                        ButtonFrontRear.BackgroundImage = ButtonFrontRear.NormalBackGroundImage = Resources.bt_CamRear;
                        ButtonFrontRear.PressedBackGroundImage = Resources.bt_CamRear_press;
                        buttonPinP.BackgroundImage = buttonPinP.NormalBackGroundImage = Resources.bt_PipOff;
                        buttonPinP.PressedBackGroundImage = Resources.bt_PipOff_press;
                        break;
                }
                ButtonFrontRear.Enabled = false;
                buttonPinP.Enabled = false;
                Log.Write("Media Palyer setting OK");

                // ビデオプレイリストを表示
                playlistWindow = new PlayListWindow(player, this);
                playlistWindow.Show();
                Log.Write("Playlist window preparation OK");

                // トラックバー初期化
                trackBarPlayPosition.Maximum = 0;
                trackBarPlayPosition.KeyInput = false;

                // スピードメーター表示設定
                Bitmap[] bmpMeterArray = new Bitmap[2] { Resources.meter, Resources.meter_mile };
                for (int i = 0; i < bmpMeterArray.Length; i++)
                {
                    speedMeterBmps[i] = new Bitmap(picBoxSpeedMeter.Width, picBoxSpeedMeter.Height);
                    using (var g = Graphics.FromImage(speedMeterBmps[i]))
                    {
                        g.DrawImage(bmpMeterArray[i], new Rectangle(0, 0, speedMeterBmps[i].Width, speedMeterBmps[i].Height));
                    }
                }
                speedNeedleBmp = new Bitmap(picBoxSpeedMeter.Width, picBoxSpeedMeter.Height);
                using (var g = Graphics.FromImage(speedNeedleBmp))
                {
                    g.DrawImage(Resources.needle, new Rectangle(0, 0, speedNeedleBmp.Width, speedNeedleBmp.Height));
                }
                Log.Write("Speed Meter resource dispatch OK");
            }

            //地図画面を隠す
            HideMapPanel();

            // ピクチャーウィンドウの初期化
            picWindow = new PictureWindow();
            picWindow.VisibleChanged += Picwindow_VisibleChanged;
            AttachPictureboxToWindow(false);

            // ロゴ挿入
            {
                var logoBoxBmp = new System.Windows.Forms.PictureBox();
                logoBoxBmp.Image = new Bitmap(92, 18);
                var logoBox = new ToolStripControlHost(logoBoxBmp);
                logoBox.Alignment = ToolStripItemAlignment.Right;
                menuStrip.Items.Add(logoBox);
                using (Graphics g = Graphics.FromImage(logoBoxBmp.Image))
                {
                    var bmp = Resources.logo.Clone(new Rectangle(7, 6, 92, 18), Resources.logo.PixelFormat);
                    g.DrawImage(bmp, new Rectangle(0, 0, logoBoxBmp.Image.Width, logoBoxBmp.Image.Height));
                    bmp.Dispose();
                }
            }
            Log.Write("Logo preparetion OK");

            // 映像優先表示モード
            {
                panelScope.Visible = false;
                splitter1.Visible = false;
                menuStrip.Items.Remove(settingMenuItem);
                fileMenuItem.DropDownItems.Remove(protectMenuItem);
                fileMenuItem.DropDownItems.Remove(deleteMenuItem);
                var sepBoxBmp = new System.Windows.Forms.PictureBox();
                sepBoxBmp.Image = new Bitmap(2, menuStrip.Height - 1);
                ToolStripControlHost sepBox = new ToolStripControlHost(sepBoxBmp);
                sepBox.Margin = new Padding(3, 0, 5, 0);
                menuStrip.Items.Insert(menuStrip.Items.Count - 2, sepBox);
                using (Graphics g = Graphics.FromImage(sepBoxBmp.Image))
                {
                    using (Bitmap bmp = new Bitmap(sepBoxBmp.Width, sepBoxBmp.Height))
                    {
                        g.DrawImage(Resources.separator, 0, 0, sepBoxBmp.Width, sepBoxBmp.Height);
                    }
                }
            }
            Log.Write("Construction done");

            // indle時にロード状態を解除する
            Application.Idle += (s, e) => busy = false;

            // ウインドウ移動開始前
            ResizeBegin += (s, e) =>
            {
                player.MoveBegin(this);
            };
            // ウインドウ移動終了後
            ResizeEnd += (s, e) =>
            {
                player.MoveEnd(this);
            };
        }
        #endregion

        /// <summary>
        /// イベントマーカークリック時に該当イベントを再生
        /// </summary>
        public void OnEventMarkerClick(string value)
        {
            if (StringParse.TryInt32(value, out int index))
            {
                playlistWindow.PlayItem(index, PlayListWindow.PLAY_TARGET.EVENT);
            }
        }
    }
}
