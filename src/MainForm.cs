/*
 * Main window of a player for recorded front and rear camera videos, shown next to an acceleration
 * and speed chart, a speed meter, a scope and a map. The constructor reads the settings file and
 * then, in order, sets up the culture, the fonts, the marker images, the timers, the chart, the
 * VIDEOP player, the playlist window and the still-picture window. User actions act on the player,
 * and the player's events update the form. The slider value, in milliseconds, is the shared play
 * position: TrackBar_ValueChanged maps it to indexes into chartData and locationData to refresh
 * the labels, the meter, the scope and the map. Screen-mode changes all go through
 * ApplyPlayerScreen.
 */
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

namespace MPlayer_FormVer
{
    /// <summary>
    /// Main_formクラス
    /// </summary>
    public partial class MainForm : Form, IMessageFilter
    {
        /// <summary>
        /// Read once, when the form is created, from the file of the running executable.
        /// </summary>
        FileVersionInfo version = System.Diagnostics.FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

        #region fields

        /// <summary>
        /// Set to this instance in the constructor, so static code can reach the form.
        /// </summary>
        private static MainForm mainForm;
        /// <summary>
        /// Created only after settings.xml has been read, because settings.DebugOut chooses where
        /// the log is written.
        /// </summary>
        private static LogWriter log;
        /// <summary>
        /// True while the constructor runs. The Application.Idle handler sets it to false on every
        /// idle pass, so it clears as soon as the message loop first goes idle.
        /// </summary>
        private bool busy;
        private XmlParser.Settings settings;
        private VideoStillLists dcfLists;
        private FileTreat fileTreat;
        private DataCreate dataCreate;
        private List<LocationDataSet> initLocationDatas;
        private List<LocationDataSet> locationDataList;
        private List<ChartDataSet> chartDataList;
        /// <summary>
        /// Starts as an empty array, so GetCurrentDataIndex returns -1 and no map update runs until
        /// data is loaded.
        /// </summary>
        private LocationData[] locationData;
        /// <summary>
        /// Starts empty, like locationData, so the slider handler skips the labels, meter and scope
        /// until records exist.
        /// </summary>
        private ChartData[] chartData;
        private VIDEOP player;
        private PlayListWindow playlistWindow;
        private PictureWindow picWindow;
        private PictureWindow fullPicWindow;
        private MapWindow mapWindow;
        /// <summary>
        /// Folder the playlist was last read from. When it is empty, the recorder setting menu is
        /// refused, and the delete command reads this folder again afterwards.
        /// </summary>
        private string baseFolder;
        /// <summary>
        /// Media length in seconds: the forward skip clamps PlayPosition, which is in seconds, to
        /// this value, while the slider works in milliseconds.
        /// </summary>
        private double mediaLength;
        /// <summary>
        /// Manual zoom factor. The mouse wheel changes it one step at a time, passing the bounds 1
        /// and 5 to DataTrans.UlBound.
        /// </summary>
        private int multiply;
        /// <summary>
        /// Zoom centre as fractions of the panel width and height. 0.5 and 0.5 is the middle, and
        /// dragging moves these values.
        /// </summary>
        private double centerRateX;
        private double centerRateY;
        private ScreenState screenState;
        /// <summary>
        /// False while the user holds the mouse on the slider. In that state TrackBar_ValueChanged
        /// seeks the player instead of only following it.
        /// </summary>
        private bool trackBarIsAuto;
        private string previousFilePath;
        /// <summary>
        /// Current playback rate. ButtonSpeed_Click cycles it and LimitSpeed caps it.
        /// </summary>
        private double playbackSpeed;
        private System.Windows.Forms.Timer sliderTimer;
        /// <summary>
        /// Full-scale value of the scope in G, cycled 0.5, 1, 2 by ButtonScale_Click.
        /// </summary>
        private double scopeMaxValue;
        /// <summary>
        /// Dial images pre-scaled to the meter picture box: index 0 is built from Resources.meter
        /// and index 1 from Resources.meter_mile.
        /// </summary>
        private Bitmap[] speedMeterBmps;
        private Bitmap speedNeedleBmp;
        /// <summary>
        /// Last cursor position in screen coordinates while dragging. It is updated on every move,
        /// so each pan step uses only the movement since the previous message.
        /// </summary>
        private Point dragPoint;

        /// <summary>
        /// スキップボタンで移動する秒数
        /// </summary>
        private const double SKIP_SECONDS = 5d;

        #endregion

        #region constructor

        /// <summary>
        /// An empty or null locale selects ja-JP; any other value must be a culture name that
        /// CultureInfo accepts.
        /// </summary>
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
            locationData = new LocationData[0];
            chartData = new ChartData[0];
            multiply = 1;
            centerRateX = 0.5;
            centerRateY = 0.5;
            trackBarIsAuto = true;
            previousFilePath = string.Empty;
            playbackSpeed = 1;
            // Timer ticking every 200 ms; this constructor does not start it.
            sliderTimer = new System.Windows.Forms.Timer() { Interval = 200 };
            scopeMaxValue = 0.5;
            speedMeterBmps = new Bitmap[2];

            // デザイナファイルの InitializeComponent メソッド
            this.InitializeComponent();

            // FontMulti is 96 divided by the current vertical DPI, and the menu, label and status
            // fonts below are multiplied by it. Example: at 144 DPI FontMulti is 0.667, so a 9 pt
            // font becomes 6 pt; at 96 DPI sizes are unchanged.
            Graphics gDpi = Graphics.FromHwnd(this.Handle);
            CurrentDpi = gDpi.DpiY;            // 現在の表示DPIを取得
            FontMulti = 96.00f / CurrentDpi; // 96dpi（100%表示）を基準に拡大率を算出
            gDpi.Dispose();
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

            // The filter is registered for the application's message loop, so PreFilterMessage
            // sees mouse messages before the controls under the cursor do.
            this.DoubleBuffered = true;
            mainForm = this;
            Application.AddMessageFilter(this);

            /////////////////////////////////////////////////////////////////////////////////////////
            // 設定ファイル群の読み込み
            // ApplicationData 配下にアプリケーション名のフォルダを作成し
            AppFilesPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DALDADOR_J");
            // The settings and both log files (MF.log, DSP.log) live in this folder, so it must
            // exist before ReadXml and before the LogWriter is created.
            if (!Directory.Exists(AppFilesPath))
            {
                Directory.CreateDirectory(AppFilesPath);
            }

            // Fills settings through the ref argument; the log destination and the player setup
            // below depend on its values.
            new XmlParser().ReadXml(ref settings);

            // デバッグログ開始
            log = new LogWriter((LogWriter.OUTPUT_DEST)settings.DebugOut, Path.Combine(AppFilesPath, "MF.log"));
            Log.Write("settings.xml read process end");
            // 1. 引数の言語設定をアプリケーションのカルチャ情報に登録
            CultureInfo cInfo;
            // The chosen culture's LCID is also stored in Settings.LCID.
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
            // These formats are read after the UI culture is set, so Resources returns the strings
            // for that culture.
            DateFmt = Resources.FORMAT_DATE;
            TimeFmt = Resources.FORMAT_TIME;
            DTFmt = Resources.FORMAT_DATETIME;
            DTFmtFile = Resources.FORMAT_DATETIME_FILE;
            Log.Write("Language & CultureInfo OK");

            // USB接続ドライブ状態の変化通知を登録
            RegisterChangeNotify();
            Log.Write("RegisterChangeNotify OK");

            // Hosts the drive combo box inside the menu strip as its second item.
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
                // Builds 72 rotated copies of each marker at 360/72 = 5 degree steps: i = 0 gives
                // 0 degrees, i = 1 gives 5 degrees, and i = 71 gives 355 degrees. Each copy is
                // stored as a Base64 PNG string, so the list index selects the direction.
                Size s = Resources.CurrentPos_Gmap.Size;
                int maxDegrees = 72;    // 遠心重力計算で72方向に矢印を向けているため、その分の向きに対応
                // GPS信頼性高
                using (var bmp1 = new Bitmap(s.Width, s.Height))
                {
                    using (Graphics g1 = Graphics.FromImage(bmp1))
                    {
                        g1.DrawImage(Resources.CurrentPos_Gmap, new Rectangle(0, 0, bmp1.Width, bmp1.Height));
                        // Each rotated bitmap is disposed right after it has been converted to
                        // Base64.
                        for (int i = 0; i < maxDegrees; i++) using (Bitmap rotated = ImageProcess.RotateBmp(bmp1, i * (360f / maxDegrees))) CurrentMarkers.Add(ImageProcess.GetBase64FromImage(rotated, ImageFormat.Png));
                    }
                }
                // GPS信頼性低
                using (var bmp1 = new Bitmap(s.Width, s.Height))
                {
                    using (Graphics g1 = Graphics.FromImage(bmp1))
                    {
                        g1.DrawImage(Resources.CurrentPos_Gmap_Disable, new Rectangle(0, 0, bmp1.Width, bmp1.Height));
                        for (int i = 0; i < maxDegrees; i++) using (Bitmap rotated = ImageProcess.RotateBmp(bmp1, i * (360f / maxDegrees))) CurrentMarkerGmap_Disable.Add(ImageProcess.GetBase64FromImage(rotated, ImageFormat.Png));
                    }
                }
            }
            // Map marker images are kept as Base64 strings rather than Bitmaps, as the rotated
            // markers are.
            FileStartMarkerB64 = ImageProcess.GetBase64FromImage(Resources.fileStartMarker, null);

            // The event type number is the list index: 1 is the manual image, 2 accident and 3
            // parking.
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
                // The position line over the chart stays hidden until MoveLineOnChartPosition
                // receives a valid index.
                lineOnChart.BackColor = Color.FromArgb(147, 147, 147);
                lineOnChart.Visible = false;
                chartAccel.BackColor = Color.Transparent;
                chartAccel.AntiAliasing = AntiAliasingStyles.None;
                chartAccel.ChartAreas.Clear();
                chartAccel.ChartAreas.Add(new ChartArea());
                chartAccel.ChartAreas[0].BackColor = chartAccel.ChartAreas[0].BackSecondaryColor = Color.FromArgb(66, 66, 66);
                chartAccel.ChartAreas[0].BackGradientStyle = GradientStyle.LeftRight;
                // The chart area takes 96 percent of the control, starting at 2 percent, which
                // leaves a 2 percent margin on each side.
                chartAccel.ChartAreas[0].Position.Width = chartAccel.ChartAreas[0].Position.Height = 96;
                chartAccel.ChartAreas[0].Position.X = chartAccel.ChartAreas[0].Position.Y = 2f;
                var accelAxis = chartAccel.ChartAreas[0].AxisY;
                var accelAxisX = chartAccel.ChartAreas[0].AxisX;
                var speedAxis = chartAccel.ChartAreas[0].AxisY2;
                var speedAxisX = chartAccel.ChartAreas[0].AxisX2;
                accelAxis.LineColor = accelAxisX.LineColor =
                speedAxis.LineColor = speedAxisX.LineColor =
                accelAxis.TitleForeColor = speedAxis.TitleForeColor =
                accelAxis.MajorTickMark.LineColor = speedAxis.MajorTickMark.LineColor = Color.FromArgb(149, 149, 149);
                chartAccel.ChartAreas[0].AxisY.MajorTickMark.Size = chartAccel.ChartAreas[0].AxisY2.MajorTickMark.Size = 0.4f;
                // Both value axes cross at zero, so the acceleration and speed scales share a zero
                // level.
                chartAccel.ChartAreas[0].AxisY.Crossing = chartAccel.ChartAreas[0].AxisY2.Crossing = 0;
                // The title font is scaled by FontMulti, but the label font below is not. A clone
                // is stored because f is disposed when the using block ends.
                using (Font f = new Font("Arial", 8.5f * FontMulti) { })
                    chartAccel.ChartAreas[0].AxisY.TitleFont = chartAccel.ChartAreas[0].AxisY2.TitleFont = (Font)f.Clone();
                chartAccel.ChartAreas[0].AxisY.Title = Resources.STRING_G;
                // Settings.SpeedUnit true means miles, and the same flag chooses the meter image
                // and the speed menu checks.
                chartAccel.ChartAreas[0].AxisY2.Title = Settings.SpeedUnit ? Resources.STRING_SP_MILE : Resources.STRING_SP;

                speedAxis.TitleAlignment = accelAxis.TitleAlignment = StringAlignment.Near;

                // Grid steps: 0.5 G on the left acceleration axis and 20 speed units on the right
                // axis.
                chartAccel.ChartAreas[0].AxisY.Interval = 0.5;
                chartAccel.ChartAreas[0].AxisY2.Interval = 20;

                var accelMajorGrid = chartAccel.ChartAreas[0].AxisY.MajorGrid;
                var speedMajorGrid = chartAccel.ChartAreas[0].AxisY2.MajorGrid;
                chartAccel.ChartAreas[0].AxisX.MajorGrid.Enabled =
                chartAccel.ChartAreas[0].AxisX2.MajorGrid.Enabled =
                speedMajorGrid.Enabled =
                accelMajorGrid.Enabled = false;
                // Series 0 to 2 are the three G components on the primary axis; series 3 is speed
                // on the secondary axis.
                chartAccel.Series[0].ChartType = chartAccel.Series[1].ChartType =
                chartAccel.Series[2].ChartType = chartAccel.Series[3].ChartType = SeriesChartType.FastLine;
                chartAccel.Series[3].YAxisType = AxisType.Secondary;

                var leftAxisLabel = chartAccel.ChartAreas[0].AxisY.LabelStyle;
                var roghtAxisLabel = chartAccel.ChartAreas[0].AxisY2.LabelStyle;
                var bottomAxisLabel = chartAccel.ChartAreas[0].AxisX.LabelStyle;
                var topAxisLabel = chartAccel.ChartAreas[0].AxisX2.LabelStyle;
                roghtAxisLabel.Enabled = leftAxisLabel.Enabled = true;
                bottomAxisLabel.Enabled = topAxisLabel.Enabled = false;
                chartAccel.ChartAreas[0].AxisY.LabelStyle.ForeColor = chartAccel.ChartAreas[0].AxisY2.LabelStyle.ForeColor = Color.FromArgb(149, 149, 149);
                using (Font f = new Font("Arial", 8.5f) { })
                    chartAccel.ChartAreas[0].AxisY.LabelStyle.Font = chartAccel.ChartAreas[0].AxisY2.LabelStyle.Font = (Font)f.Clone();
                // Each info label shares the colour of its series, so a label matches its chart
                // line.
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
                // When both renderer settings are zero, the rear value is replaced before the pair
                // is passed to the player.
                if (vrenderFront == 0 && vrenderRear == 0)
                    vrenderRear = 30;
                // The player draws into panel_MediaPlayer and writes its own log file in the
                // settings folder.
                player = new VIDEOP(panel_MediaPlayer, (LogWriter.OUTPUT_DEST)settings.DebugOut, Path.Combine(AppFilesPath, "DSP.log"), Application.StartupPath, vrenderFront, vrenderRear);
                player.MediaChanged += new EventHandler(Player_MediaChange);
                player.StatusChanged += new EventHandler(Player_StatusChange);
                player.MediaErrorOccured += new EventHandler(MediaErrorOccured);
                player.DoubleClicked += new EventHandler(Player_DoubleClicked);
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
                ChangeScreenButtonImage();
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
                // Each dial is redrawn once at the picture box size, so the meter drawing can use
                // bitmaps that already fit the box.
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
                // Cuts a 92 by 18 area at (7, 6) from the logo resource and shows it as a
                // right-aligned item on the menu strip.
                var logoPictureBox = new System.Windows.Forms.PictureBox();
                logoPictureBox.Image = new Bitmap(92, 18);
                var logoHost = new ToolStripControlHost(logoPictureBox);
                logoHost.Alignment = ToolStripItemAlignment.Right;
                menuStrip.Items.Add(logoHost);
                using (Graphics g = Graphics.FromImage(logoPictureBox.Image))
                {
                    var logo = Resources.logo;
                    var bmp = logo.Clone(new Rectangle(7, 6, 92, 18), logo.PixelFormat);
                    g.DrawImage(bmp, new Rectangle(0, 0, logoPictureBox.Image.Width, logoPictureBox.Image.Height));
                    bmp.Dispose();
                    logo.Dispose();
                }
            }
            Log.Write("Logo preparetion OK");

            // 映像優先表示モード
            {
                // Hides the scope and its splitter, removes the setting menu and the protect and
                // delete items, and puts a separator image in front of the last two menu strip
                // items.
                panelScope.Visible = false;
                splitter1.Visible = false;
                menuStrip.Items.Remove(settingMenuItem);
                fileMenuItem.DropDownItems.Remove(protectMenuItem);
                fileMenuItem.DropDownItems.Remove(deleteMenuItem);
                var separatorPictureBox = new System.Windows.Forms.PictureBox();
                separatorPictureBox.Image = new Bitmap(2, menuStrip.Height - 1);
                ToolStripControlHost separatorHost = new ToolStripControlHost(separatorPictureBox);
                separatorHost.Margin = new Padding(3, 0, 5, 0);
                menuStrip.Items.Insert(menuStrip.Items.Count - 2, separatorHost);
                using (Graphics g = Graphics.FromImage(separatorPictureBox.Image))
                {
                    g.DrawImage(Resources.separator, 0, 0, separatorPictureBox.Width, separatorPictureBox.Height);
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
        /// 表示画面に合わせて前後カメラ・PinP ボタンの画像を切り替える
        /// </summary>
        private void ChangeScreenButtonImage()
        {
            // The front/rear button shows the rear image only for REAR and PINP. The PinP button
            // shows "on" for the single-camera FRONT and REAR views, and "off" for FRONT_REAR,
            // SINGLE and PINP.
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
                case VIDEOP.PLAYERSCREEN.FRONT_REAR:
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
        }

        #region Form events

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Fills the drive list, applies the whole-image zoom as the starting screen setting,
            // and runs the status handler once with null arguments so the controls match the
            // player's initial state.
            GetRemovalDrives();
            ChangeScreenSetting(PosALLMenuItem);
            Player_StatusChange(null, null);
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Draws the meter at zero speed and the scope with index -1, meaning no record, once
            // the form is on screen.
            DrawSpeedMeter(0d);
            DrawScope(-1);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer and the player are stopped before the settings are written, so
            // settings.xml is saved last.
            CtrlTimer(TimerActions.TIMER_STOP);
            player.Stop();
            new XmlParser().WriteXml(settings);
            Log.Write("Application closing");
        }

        private void MainForm_Move_or_Resize(object sender, EventArgs e)
        {
            // Moving or resizing the form repeats the same position update as resizing the video
            // panel.
            Panel_MediaPlayer_SizeChanged(sender, e);
        }

        private void Panel_MediaPlayer_SizeChanged(object sender, EventArgs e)
        {
            // InitializeComponent 中はプレイヤー未生成
            if (player == null || picWindow == null)
            {
                return;
            }
            // The player and the still-picture window both recalculate their positions, so the
            // video and the still image stay aligned.
            player.SetDrawPosition();
            picWindow.SetDrawPosition();
        }

        private void Picwindow_VisibleChanged(object sender, EventArgs e)
        {
            // 静止画表示中は動画用の操作を無効にする
            button_Capt.Enabled = trackBarPlayPosition.Enabled = !picWindow.Visible;
        }

        private void Panel_DragEnter(object sender, DragEventArgs e)
        {
            // Only file-system drops are accepted; anything else shows the no-drop cursor.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void Panel_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped path is used, and it must be an existing directory.
            string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths == null || paths.Length == 0 || !Directory.Exists(paths[0]))
            {
                return;
            }
            // A dropped DCIM folder is replaced by its parent: E:\DCIM becomes E:\, while
            // E:\Backup is used as it is.
            string folder = Path.GetFileName(paths[0]) == "DCIM" ? Path.GetDirectoryName(paths[0]) : paths[0];
            // Clears the drive selection so the combo no longer shows a drive for the dropped
            // folder. With index -1 the selection handler returns at its first check.
            comboBox_Drives.SelectedIndex = -1;
            Log.Write("フォルダ{0}をドロップ", folder);
            RefreshPlayList(folder);
        }

        /// <summary>
        /// メッセージフィルタ：手動ズーム時のホイールによる拡大率変更とドラッグによる表示位置の移動
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Acts only in manual zoom mode, with a player present, and with the cursor over the
            // video panel. Every other message passes through unchanged.
            const int WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202, WM_MOUSEWHEEL = 0x020A;
            if (screenState != ScreenState.MANUAL || player == null
                || !panel_MediaPlayer.RectangleToScreen(panel_MediaPlayer.ClientRectangle).Contains(Cursor.Position))
            {
                return false;
            }
            switch (m.Msg)
            {
                case WM_MOUSEWHEEL:
                    // The wheel delta is the signed high word of WParam: a high word of 0x0078
                    // gives +120 (one step in), and 0xFF88 gives -120 (one step out).
                    int delta = (short)(((long)m.WParam >> 16) & 0xFFFF);
                    // Only the sign of the delta is used, so each message changes the zoom by one
                    // step. The view point is set again afterwards so the new factor is applied
                    // around the same centre.
                    SetMediaPlayerMultiply((int)DataTrans.UlBound(multiply + Math.Sign(delta), 1, 5));
                    SetMediaPlayerViewPoint(centerRateX, centerRateY);
                    // Only wheel messages are consumed; button and move messages return false so
                    // the controls still get them.
                    return true;
                case WM_LBUTTONDOWN:
                    dragPoint = Cursor.Position;
                    return false;
                case WM_MOUSEMOVE:
                    // Pans only while the left button is held and the image is zoomed in. Example:
                    // panel width 800, factor 2, a drag of 80 pixels to the right moves
                    // centerRateX by 80 / 800 / 2 = 0.05, from 0.5 to 0.45.
                    if (MouseButtons == MouseButtons.Left && multiply > 1)
                    {
                        Point p = Cursor.Position;
                        SetMediaPlayerViewPoint(centerRateX - (double)(p.X - dragPoint.X) / panel_MediaPlayer.Width / multiply,
                            centerRateY - (double)(p.Y - dragPoint.Y) / panel_MediaPlayer.Height / multiply);
                        dragPoint = p;
                    }
                    return false;
                case WM_LBUTTONUP:
                    return false;
            }
            return false;
        }

        #endregion

        #region Menu events

        private void SelectDirMenuItem_Click(object sender, EventArgs e)
        {
            ShowFolderDialog();
        }

        private void ComboBox_Drives_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Needs a selected entry whose text has at least the drive letter and colon.
            if (comboBox_Drives.SelectedIndex < 0 || comboBox_Drives.Text.Length < 2)
            {
                return;
            }
            // Takes the first two characters and adds the separator, so an entry such as "E: ..."
            // becomes "E:\". A drive that is not ready is ignored.
            string drive = comboBox_Drives.Text.Substring(0, 2) + Path.DirectorySeparatorChar;
            if (FileTreat.IsDriveReady(drive))
            {
                Log.Write("ドライブ{0}を選択", drive);
                RefreshPlayList(drive);
            }
        }

        private void BackupMenuItem_Click(object sender, EventArgs e)
        {
            ShowBackupWindow();
        }

        private void ExportKmzMenuItem_Click(object sender, EventArgs e)
        {
            ExportToKmz();
        }

        /// <summary>
        /// 再生中の記録（前・後カメラ動画と情報ファイル）を削除し、フォルダを読み直す
        /// </summary>
        private void DeleteMenuItem_Click(object sender, EventArgs e)
        {
            // The confirmation shows the first file found, and the playlist is reread from
            // baseFolder after the files are deleted.
            List<string> files = GetCurrentRecordFiles();
            if (files.Count == 0)
            {
                MessageBox.Show(Resources.STRING_ERROR_NO_DATA_LOADED);
                return;
            }
            if (MessageBox.Show(Resources.STRING_MENU_DELETE + Environment.NewLine + files[0], Resources.STRING_COMFIRM, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            // Playback is stopped and the playlist cleared before deleting, so the player no
            // longer holds the files.
            Button_Stop_Click(null, null);
            player.ClearPlayList();
            foreach (string file in files)
            {
                // The read-only flag set by the protect command is cleared first; File.Delete
                // throws on a read-only file.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
                Log.Write("{0}を削除", file);
            }
            RefreshPlayList(baseFolder);
        }

        /// <summary>
        /// 再生中の記録（前・後カメラ動画と情報ファイル）を読み取り専用にして保護する
        /// </summary>
        private void ProtectMenuItem_Click(object sender, EventArgs e)
        {
            List<string> files = GetCurrentRecordFiles();
            if (files.Count == 0)
            {
                MessageBox.Show(Resources.STRING_ERROR_NO_DATA_LOADED);
                return;
            }
            foreach (string file in files)
            {
                // Adds ReadOnly to the existing attributes and keeps the others.
                File.SetAttributes(file, File.GetAttributes(file) | FileAttributes.ReadOnly);
                Log.Write("{0}を保護", file);
            }
        }

        /// <summary>
        /// 再生中の記録のファイル群（存在するもののみ）
        /// </summary>
        private List<string> GetCurrentRecordFiles()
        {
            // Returns an empty list when nothing is current or when the front video is not a key
            // in dcfLists.Videos. Otherwise it returns up to three paths: front video, rear video
            // and info file, keeping only those that are non-empty and exist.
            List<string> files = new List<string>();
            if (player.CurrentIndex < 0 || !dcfLists.Videos.ContainsKey(player.FilePath[0]))
            {
                return files;
            }
            foreach (string file in new string[] { player.FilePath[0], player.FilePath[1], dcfLists.Videos[player.FilePath[0]].InfoFilePath })
            {
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    files.Add(file);
                }
            }
            return files;
        }

        private void ExitAppMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RecorderSettingMenuItem_Click(object sender, EventArgs e)
        {
            // The setting window needs the loaded folder, so it is refused until a folder has been
            // read.
            if (string.IsNullOrEmpty(baseFolder))
            {
                MessageBox.Show(Resources.STRING_ERROR_NO_DATA_LOADED);
                return;
            }
            using (SettingWindow settingWindow = new SettingWindow(baseFolder))
            {
                settingWindow.ShowDialog(this);
            }
        }

        private void VersionMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Resources.STRING_APPNAME + Environment.NewLine + "Version " + Version.FileVersion, Resources.STRING_MENU_ABOUT_APP);
        }

        /// <summary>
        /// 言語メニューとカルチャ名
        /// </summary>
        private Dictionary<ToolStripMenuItem, string> LanguageMenuItems
        {
            get
            {
                // A new dictionary is built on each access. The click handler uses it to find the
                // culture name, and the drop-down handler uses it to set the check marks.
                return new Dictionary<ToolStripMenuItem, string>()
                {
                    { jpMenuItem, "ja-JP" }, { enMenuItem, "en-US" }, { deMenuItem, "de-DE" }, { frMenuItem, "fr-FR" },
                    { esMenuItem, "es-ES" }, { neMenuItem, "nl-NL" }, { ptMenuItem, "pt-PT" }, { itMenuItem, "it-IT" },
                    { ruMenuItem, "ru-RU" }, { huMenuItem, "hu-HU" }, { plMenuItem, "pl-PL" }, { czMenuItem, "cs-CZ" },
                    { svMenuItem, "sv-SE" }, { fiMenuItem, "fi-FI" }, { nbMenuItem, "nb-NO" }
                };
            }
        }

        private void LanguageMenuItem_Click(object sender, EventArgs e)
        {
            // The sender must be one of the dictionary keys. The app restarts only when
            // SetLanguage returns true.
            if (SetLanguage(LanguageMenuItems[(ToolStripMenuItem)sender]))
            {
                RestartApp();
            }
        }

        /// <summary>
        /// Each language item forwards to the shared handler, which uses the sender to pick the
        /// culture.
        /// </summary>
        private void JpMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void EnMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void DeMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void FrMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void EsMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void NeMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void PtMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void ItMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void RuMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void HuMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void PlMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void CzMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void SvMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void FiMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }
        private void NbMenuItem_Click(object sender, EventArgs e) { LanguageMenuItem_Click(sender, e); }

        private void LanguageMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // An item is checked only when its culture name equals the current UI culture name
            // exactly. Example: "en-US" checks only enMenuItem, and a culture that is not in the
            // list leaves every item unchecked.
            string current = Thread.CurrentThread.CurrentUICulture.Name;
            foreach (KeyValuePair<ToolStripMenuItem, string> item in LanguageMenuItems)
            {
                item.Key.Checked = item.Value == current;
            }
        }

        private void KmhMenuItem_Click(object sender, EventArgs e)
        {
            // Acts only when the unit is currently miles and SetSpeedUnit accepts the change; the
            // restart then applies the new unit everywhere.
            if (Settings.SpeedUnit && SetSpeedUnit(0))
            {
                RestartApp();
            }
        }

        private void MphMenuItem_Click(object sender, EventArgs e)
        {
            // The mirror of the km/h handler: acts only when the unit is currently km/h.
            if (!Settings.SpeedUnit && SetSpeedUnit(1))
            {
                RestartApp();
            }
        }

        private void SpeedUnitMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            kmhMenuItem.Checked = !Settings.SpeedUnit;
            mphMenuItem.Checked = Settings.SpeedUnit;
        }

        /// <summary>
        /// Each zoom-position item passes itself to ChangeScreenSetting, which tells them apart by
        /// the sender.
        /// </summary>
        private void PosALLMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosCTMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosTLMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosTRMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosBLMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosBRMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }
        private void PosManualMenuItem_Click(object sender, EventArgs e) { ChangeScreenSetting(sender); }

        /// <summary>
        /// 映像を左右反転する
        /// </summary>
        private void FlipMenuItem_Click(object sender, EventArgs e)
        {
            // One toggle sets the player, the still-picture window and the check mark; both views
            // are then redrawn with the new orientation.
            flipMenuItem.Checked = player.Flip = picWindow.Flip = !player.Flip;
            player.SetDrawPosition();
            picWindow.SetDrawPosition();
        }

        #endregion

        #region Button events

        private void Button_Play_Click(object sender, EventArgs e)
        {
            // Works as play/pause: a playing player is paused, and in any other state
            // playlistWindow.ExitToNormalMode is called before playback starts.
            if (player.PlayState == VIDEOP.PLAYSTATE.Playing)
            {
                player.Pause();
                return;
            }
            playlistWindow.ExitToNormalMode();
            player.Play();
        }

        private void Button_Stop_Click(object sender, EventArgs e)
        {
            player.Stop();
            // Moves the slider back to the start and hides the chart position line by passing -1.
            trackBarPlayPosition.Value = 0;
            MoveLineOnChartPosition(-1);
        }

        private void Button_Prev_Click(object sender, EventArgs e)
        {
            PlayPrev();
        }

        private void Button_Next_Click(object sender, EventArgs e)
        {
            PlayNext();
        }

        private void ButtonBwd_Click(object sender, EventArgs e)
        {
            // Positions are in seconds and are clamped to 0 and mediaLength. Example: at 3 s, a
            // back skip goes to 0 instead of -2.
            player.PlayPosition = Math.Max(0d, player.PlayPosition - SKIP_SECONDS);
        }

        private void ButtonFwd_Click(object sender, EventArgs e)
        {
            player.PlayPosition = Math.Min(mediaLength, player.PlayPosition + SKIP_SECONDS);
        }

        /// <summary>
        /// 再生速度を 1 → 2 → 4 → 0.5 倍の順に切り替える
        /// </summary>
        private void ButtonSpeed_Click(object sender, EventArgs e)
        {
            // The next rate is double the current one, and 4 or more wraps to 0.5: 1, 2, 4, 0.5,
            // then 0.5 × 2 = 1 again. In two-screen modes LimitSpeed then brings a 4x result back
            // to 2x.
            ChangePlaySpeedSetting(playbackSpeed >= 4d ? 0.5d : playbackSpeed * 2d);
            LimitSpeed();
            ShowPlaySpeed();
        }

        private void ButtonSpeed_MouseDown(object sender, MouseEventArgs e)
        {
            // The grey text while the button is pressed is reset to white on mouse up.
            buttonSpeed.ForeColor = Color.Gray;
        }

        private void ButtonSpeed_MouseUp(object sender, MouseEventArgs e)
        {
            buttonSpeed.ForeColor = Color.White;
            ShowPlaySpeed();
        }

        /// <summary>
        /// 前後 2 画面表示中は再生速度を 2 倍までに制限する
        /// </summary>
        private void LimitSpeed()
        {
            VIDEOP.PLAYERSCREEN screen = player.PlayerScreen;
            if ((screen == VIDEOP.PLAYERSCREEN.FRONT_REAR || screen == VIDEOP.PLAYERSCREEN.REAR_FRONT) && playbackSpeed > 2d)
            {
                ChangePlaySpeedSetting(2d);
                ShowPlaySpeed();
            }
        }

        /// <summary>
        /// 速度ボタンに再生速度を表示する（等倍はボタン画像）
        /// </summary>
        private void ShowPlaySpeed()
        {
            // At exactly 1x the button shows its image and no text. Other rates show text such as
            // "x2" or "x0.5"; the invariant culture keeps the decimal point, so de-DE does not
            // give "x0,5".
            bool normal = playbackSpeed == 1d;
            buttonSpeed.BackgroundImage = buttonSpeed.NormalBackGroundImage = normal ? Resources.bt_X1 : null;
            buttonSpeed.PressedBackGroundImage = normal ? Resources.bt_X1_press : null;
            buttonSpeed.Text = normal ? string.Empty : "x" + playbackSpeed.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 音量スライダー (0-100) を表示する
        /// </summary>
        private void Button_Vol_Click(object sender, EventArgs e)
        {
            // The slider is built anew on each click, starting from the current player volume.
            // Every value change sets the volume at once.
            var volumeBar = new TrackBarCustom.FakeTrackBar()
            {
                Size = new Size(120, 25),
                Minimum = 0,
                Maximum = 100,
                Thumb = Resources.thumb,
                ThumbSize = new Size(19, 19),
                Thick = 3,
                ThickSelected = 4,
                BarColorSelected = Color.FromArgb(47, 107, 145),
                BarColorUnselected = Color.FromArgb(147, 147, 147),
                BackColor = Color.FromArgb(64, 64, 64),
                Value = GetMediaPlayerVolume()
            };
            volumeBar.ValueChanged += (s, ev) => SetMediaPlayerVolume(volumeBar.Value);
            var dropDown = new ToolStripDropDown() { BackColor = volumeBar.BackColor };
            dropDown.Items.Add(new ToolStripControlHost(volumeBar));
            // The drop-down is disposed when it closes, so the next click builds a new one below
            // the button.
            dropDown.Closed += (s, ev) => dropDown.Dispose();
            dropDown.Show(button_Vol, new Point(0, button_Vol.Height));
        }

        private void Button_Capt_Click(object sender, EventArgs e)
        {
            CaptureImage();
        }

        /// <summary>
        /// 前カメラ・後カメラの表示を入れ替える
        /// </summary>
        private void ButtonFrontRear_Click(object sender, EventArgs e)
        {
            // Swaps the main camera and keeps the layout: FRONT and REAR swap, and FRONT_REAR and
            // REAR_FRONT swap. SINGLE and PINP are left unchanged.
            switch (player.PlayerScreen)
            {
                case VIDEOP.PLAYERSCREEN.FRONT: player.PlayerScreen = VIDEOP.PLAYERSCREEN.REAR; break;
                case VIDEOP.PLAYERSCREEN.REAR: player.PlayerScreen = VIDEOP.PLAYERSCREEN.FRONT; break;
                case VIDEOP.PLAYERSCREEN.FRONT_REAR: player.PlayerScreen = VIDEOP.PLAYERSCREEN.REAR_FRONT; break;
                case VIDEOP.PLAYERSCREEN.REAR_FRONT: player.PlayerScreen = VIDEOP.PLAYERSCREEN.FRONT_REAR; break;
            }
            ApplyPlayerScreen();
        }

        /// <summary>
        /// 子画面 (PinP) 表示を切り替える
        /// </summary>
        private void ButtonPinP_Click(object sender, EventArgs e)
        {
            // Adds or removes the second screen while keeping the main camera. LimitSpeed runs
            // afterwards because the two-screen modes allow at most 2x.
            switch (player.PlayerScreen)
            {
                case VIDEOP.PLAYERSCREEN.FRONT: player.PlayerScreen = VIDEOP.PLAYERSCREEN.FRONT_REAR; break;
                case VIDEOP.PLAYERSCREEN.REAR: player.PlayerScreen = VIDEOP.PLAYERSCREEN.REAR_FRONT; break;
                case VIDEOP.PLAYERSCREEN.FRONT_REAR: player.PlayerScreen = VIDEOP.PLAYERSCREEN.FRONT; break;
                case VIDEOP.PLAYERSCREEN.REAR_FRONT: player.PlayerScreen = VIDEOP.PLAYERSCREEN.REAR; break;
            }
            LimitSpeed();
            ApplyPlayerScreen();
        }

        /// <summary>
        /// プレイヤーの表示画面を静止画ウィンドウ、ボタン画像、ファイル名表示に反映する
        /// </summary>
        private void ApplyPlayerScreen()
        {
            // Converted through int, so the two PLAYERSCREEN enums must keep the same numeric
            // values.
            picWindow.PlayerScreen = (PictureWindow.PLAYERSCREEN)(int)player.PlayerScreen;
            ChangeScreenButtonImage();
            player.SetDrawPosition();
            picWindow.SetDrawPosition();
            // The media-change handler runs again only when an item is loaded, so the displays
            // that depend on the screen are refreshed.
            if (player.CurrentIndex >= 0)
            {
                Player_MediaChange(null, null);
            }
        }

        private void ButtonScale_Click(object sender, EventArgs e)
        {
            // Cycles the full scale 0.5, 1, 2 G and back to 0.5, then redraws the scope at the
            // record under the slider.
            scopeMaxValue = scopeMaxValue >= 2d ? 0.5d : scopeMaxValue * 2d;
            buttonScale.Text = scopeMaxValue.ToString(CultureInfo.InvariantCulture) + "G";
            DrawScope(GetCurrentDataIndex(trackBarPlayPosition.Value, mediaLength, chartData.Length));
        }

        private void ButtonShowMap_Click(object sender, EventArgs e)
        {
            ShowMapPanel();
        }

        #endregion

        #region Play position events

        private void TrackBar_MouseDown(object sender, MouseEventArgs e)
        {
            trackBarIsAuto = false;
        }

        private void TrackBar_MouseUp(object sender, MouseEventArgs e)
        {
            // The slider is in milliseconds: 12345 seeks to 12.345 s. Auto-follow resumes only
            // after the seek.
            player.PlayPosition = trackBarPlayPosition.Value / 1000d;
            trackBarIsAuto = true;
        }

        /// <summary>
        /// 再生位置の変更：時間表示、チャートの位置線、センサー情報、スピードメーター、スコープ、地図の現在地を更新する
        /// </summary>
        private void TrackBar_ValueChanged(object sender, EventArgs e)
        {
            int position = trackBarPlayPosition.Value;
            // While the user is dragging, each value change also seeks the player. Otherwise the
            // value is only followed.
            if (!trackBarIsAuto)
            {
                player.PlayPosition = position / 1000d;
            }
            SetTimeDisplay(position, mediaLength);

            // Chart and location records are indexed separately because the two arrays can have
            // different lengths. Index -1 skips that part of the update.
            int index = GetCurrentDataIndex(position, mediaLength, chartData.Length);
            MoveLineOnChartPosition(index);
            if (index >= 0)
            {
                SetLabelInfo(chartData[index]);
                DrawSpeedMeter(chartData[index].Speed);
                DrawScope(index);
            }
            int locationIndex = GetCurrentDataIndex(position, mediaLength, locationData.Length);
            if (locationIndex >= 0)
            {
                Maps.SetMapCenter(locationData[locationIndex], MapBrowser);
            }
        }

        /// <summary>
        /// スライダー位置 (ms) に対応する 100ms 毎の記録の番号。記録が無い場合は -1
        /// </summary>
        private int GetCurrentDataIndex(int trackBarValue, double mediaLength_, int count)
        {
            if (count <= 0)
            {
                return -1;
            }
            // The slider value is divided by GetCEDInterval and capped at the last record.
            // Example: if the interval is 100 for 600 records, 12345 ms gives index 123, and
            // values past the end give 599.
            return Math.Min(count - 1, (int)(trackBarValue / GetCEDInterval(mediaLength_, count)));
        }

        /// <summary>
        /// 再生できないファイルを報告し、次のファイルへ進む
        /// </summary>
        private void MediaErrorOccured(object sender, EventArgs e)
        {
            string file = player.FilePath[0];
            Log.Write("再生できないファイル : {0}", file);
            labelFileName.Visible = true;
            // The status bar shows the failing file with the error text.
            labelFileName.Text = file + " : " + Resources.STRING_MEDIA_ERROR;
            // Skips ahead only when a later item exists; on the last item playback stays where it
            // is. BeginInvoke runs PlayNext after this event handler has returned.
            if (player.CurrentIndex < player.Count - 1)
            {
                BeginInvoke((Action)(() => PlayNext()));
            }
        }

        #endregion

        /// <summary>
        /// イベントマーカークリック時に該当イベントを再生
        /// </summary>
        public void OnEventMarkerClick(string value)
        {
            // Text that does not parse as an integer is ignored; a valid number is played as an
            // event item in the playlist window.
            if (StringParse.TryInt32(value, out int index))
            {
                playlistWindow.PlayItem(index, PlayListWindow.PLAY_TARGET.EVENT);
            }
        }
    }
}
