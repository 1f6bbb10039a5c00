using Microsoft.VisualBasic.Logging;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static System.Windows.Forms.DataFormats;
using Application = System.Windows.Forms.Application;

namespace MPlayer_FormVer
{
    /// <summary>
    /// Main form of this Application
    /// </summary>
    public partial class MainForm : Form, System.Windows.Forms.IMessageFilter
    {
        #region Delegate methods
        private delegate void D_UpdateMediaPlayer(int interval);
        #endregion
        #region Shell Notification
        /// <summary>
        /// Windows Shell Change notification
        /// </summary>
        private enum SHCNE : uint
        {
            /// <summary>
            /// The media in the drive has been inserted.
            /// </summary>
            SHCNE_MEDIAINSERTED = 0x00000020,

            /// <summary>
            /// The media in the drive has been removed.
            /// </summary>
            SHCNE_MEDIAREMOVED = 0x00000040,

            /// <summary>
            /// The drive at SHNOTIFYSTRUCT.dwItem1 has been removed.
            /// </summary>
            SHCNE_DRIVEREMOVED = 0x00000080,

            /// <summary>
            /// The drive at SHNOTIFYSTRUCT.dwItem1 has been added.
            /// </summary>
            SHCNE_DRIVEADD = 0x00000100
        }

        /// <summary>
        /// Notification struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SHNOTIFYSTRUCT
        {
            public nint DwItem1;	//Address of ItemIdList
            public nint DwItem2;
        }

        /// <summary>
        /// Notification struct for HWND
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SHChangeNotifyEntry
        {
            public nint PIdl;	// as nint because it can be null
            [MarshalAs(UnmanagedType.Bool)]
            public bool Recursively;
        }

        private enum SHCNF
        {
            SHCNF_IDLIST = 0x0000
            , SHCNF_TYPE = 0x00FF
        }

        private enum WM : uint
        {
            WM_SHNOTIFY = 0x0401
            , WM_DEVICECHANGE = 0x219
        }

        [DllImport("shell32.dll", SetLastError = true)]
        private static extern uint SHChangeNotifyRegister(IntPtr hWnd, SHCNF fSources, SHCNE fEvents, uint wMsg, int cEntries, ref SHChangeNotifyEntry pFsne);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string lpLocalName, StringBuilder lpRemoteName, ref int lpnLength);
        #endregion
        #region Member variables
        /// <summary>
        /// Manage the DCF directories
        /// </summary>
        public class VideoStillLists
        {
            public VideoStillLists()
            {
                Videos = new Dictionary<string, DCFInfo>();
                RearVideos = new Dictionary<string, string>();
                Events = new List<EventData>();
                StartFiles = new List<EventData>();
                Pictures = new Dictionary<string, DCFInfo>();
                RearPictures = new Dictionary<string, string>();
            }

            public Dictionary<string, DCFInfo> Videos { get; set; }
            public Dictionary<string, string> RearVideos { get; set; }
            public List<EventData> Events { get; set; }
            public Dictionary<string, DCFInfo> Pictures { get; set; }
            public Dictionary<string, string> RearPictures { get; set; }
            public List<EventData> StartFiles { get; set; }
            public void Clear()
            {
                Videos.Clear();
                RearVideos.Clear();
                Events.Clear();
                StartFiles.Clear();
                Pictures.Clear();
                RearPictures.Clear();
            }
        }

        public WebBrowser MapBrowser
        {
            get
            {
                if (mapWindow != null)
                    return mapWindow.Browser;

                return null;
            }
        }

        /// <summary>
        /// Contains the video player.
        /// </summary>
        public DsPlayer.VideoPlayer Player
        {
            get { return player; }
        }

        /// <summary>
        /// Unix 原點時間常數
        /// </summary>
        public DateTime UnixEpoch
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
        }

        /// <summary>
        /// Contains the version information of the current executable file.
        /// </summary>
        public FileVersionInfo Version
        {
            get { return version; }
        }
        /// <summary>
        /// Contains the information of the culture that directs the judge of the date and time, language and other culture-specific contents.
        /// </summary>
        public CultureInfo Culture
        {
            get { return CultureInfo.CurrentCulture; }
        }

        /// <summary>
        /// Contains the directory path that is used to store the files relating to the application.
        /// </summary>
        public string AppFilesPath { get; set; }

        /// <summary>
        /// 目前根目錄
        /// </summary>
        public string BaseFolder
        {
            get { return baseFolder; }
        }

        /// <summary>
        /// 目前顯示的片段，使用地圖圖引起標記
        /// </summary>
        public List<string> CurrentMarkers { get; set; }
        /// <summary>
        /// 目前顯示片段，但關閉地圖標記的標記
        /// </summary>
        public List<string> CurrentMarkerGmap_Disable { get; set; }
        /// <summary>
        /// file start marker's image in Base64 format
        /// </summary>
        public String FileStartMarkerB64 { get; set; }
        /// <summary>
        /// Imformation of each event type's markers
        /// In each list index 0 is the image of the event marker,
        /// and index 1 is the image of another marker for differentiating driving direction.
        /// </summary>
        public List<String> EventMarkerB64 { get; set; }
        /// <summary>
        /// google map's globe marker's images in Base64 format
        /// </summary>
        public String GlobeMarkerB64 { get; set; }

        /// <summary>
        /// Contains the information of all the settings of this app.
        /// This setting instance is serialized automatically at closing this app.
        /// </summary>
        public XmlParser.Settings Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// 目前螢幕 DPI
        /// </summary>
        public float CurrentDpi { get; set; }

        /// <summary>
        /// 字型放大等級
        /// </summary>
        public float FontMulti { get; set; }

        /// <summary>
        /// Format of time for Info
        /// </summary>
        public string DTFmt { get; set; }
        /// <summary>
        /// Format of time for File
        /// </summary>
        public string DTFmtFile { get; set; }
        /// <summary>
        /// Switch the time format according to the viewing screen size
        /// </summary>
        public string DateFmt { get; set; }
        public string TimeFmt { get; set; }

        public string MapApiUrl { get; set; }
        public string MapTileUrl { get; set; }
        public string CopyRightText { get; set; }
        #endregion
        #region Windows message events
        /// <summary>
        /// Windows message processing
        /// </summary>
        /// <param name="m">windows message</param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == (int)WM.WM_SHNOTIFY)
            {
                var shellEvent = (SHCNE)(uint)(int)m.LParam;
                switch (shellEvent)
                {
                    case SHCNE.SHCNE_MEDIAINSERTED:
                    case SHCNE.SHCNE_MEDIAREMOVED:
                        {
                            if (!Directory.Exists(baseFolder))
                            {
                                RefreshPlayList(string.Empty);
                            }
                            var shNotifyStruct = (SHNOTIFYSTRUCT)Marshal.PtrToStructure(m.WParam, typeof(SHNOTIFYSTRUCT));
                            StringBuilder drivePath = new StringBuilder(string.Empty);
                            SHGetPathFromIDList(shNotifyStruct.DwItem1, drivePath);

                            DriveInfo d = new DriveInfo(drivePath.ToString());
                            int index = ReturnComboboxIndex(comboBox_Drives, drivePath.ToString().Substring(0, 2));
                            if (index != -1)
                            {
                                try
                                {
                                    comboBox_Drives.Items[index] = drivePath.ToString().Substring(0, 2) + " " + d.VolumeLabel;
                                }
                                catch
                                {
                                    comboBox_Drives.Items[index] = drivePath.ToString().Substring(0, 2);
                                }
                            }

                        }
                        break;

                    case SHCNE.SHCNE_DRIVEREMOVED:
                    case SHCNE.SHCNE_DRIVEADD:
                        {
                            if (!Directory.Exists(baseFolder))
                            {
                                RefreshPlayList(string.Empty);
                            }
                            GetRemovalDrives();
                        }
                        break;
                }
                return;
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// Register the shell change notification
        /// https://learn.microsoft.com/en-us/windows/win32/shell/chnotifyentry
        /// </summary>
        /// <returns></returns>
        private uint RegisterChangeNotify()
        {
            SHChangeNotifyEntry ntfEntry = new SHChangeNotifyEntry
            {
                PIdl = IntPtr.Zero,
                Recursively = true
            };

            return SHChangeNotifyRegister(this.Handle, SHCNF.SHCNF_TYPE,
                                     (SHCNE.SHCNE_MEDIAINSERTED

                                      | SHCNE.SHCNE_MEDIAREMOVED
                                      | SHCNE.SHCNE_DRIVEADD
                                      | SHCNE.SHCNE_DRIVEREMOVED),
                                     (uint)WM.WM_SHNOTIFY,
                                     1,
                                     ref ntfEntry);
        }

        /// <summary>
        /// This function returns the index of the combobox option
        /// </summary>
        /// <param name="cmb">combobox</param>
        /// <param name="searchParam">search parameter</param>
        /// <returns>Index</returns>
        private int ReturnComboboxIndex(ComboBox cmb, string searchParam)
        {
            try
            {
                for (int i = 0; i < cmb.Items.Count; i++)
                {
                    if (cmb.Items[i].ToString().IndexOf(searchParam) >= 0)
                    {
                        return i;
                    }
                }
            }
            catch
            {
                return -1;
            }
            return -1;
        }

        private void GetRemovalDrives()
        {
            // Program to get removal drive 

            // Combobox event handler
            comboBox_Drives.SelectedIndexChanged -= ComboBox_Drives_SelectedIndexChanged;
            if (comboBox_Drives.DroppedDown)
                this.Focus();

            // Get previous selected combobox text
            var prevComboBoxText = comboBox_Drives.Items == null ||
                    comboBox_Drives.Items.Count == 0 ||
                    comboBox_Drives.Text.Length < 2
                        ? null
                        : comboBox_Drives.Text.Substring(0, 2);

            comboBox_Drives.Items.Clear();

            // Get all drives' letter and volume label.
            foreach (var driveInfo in DriveInfo.GetDrives().Where(di => di.DriveType == DriveType.Removable))
            {
                if (driveInfo.Name.Length >= 2)
                {
                    var path = driveInfo.Name.Substring(0, 2);
                    string label;
                    try
                    {
                        label = driveInfo.IsReady ? driveInfo.VolumeLabel : string.Empty;
                    }
                    catch
                    {
                        label = string.Empty;
                    }
                    comboBox_Drives.Items.Add(label == string.Empty ? path : path + " " + label);
                }

            }

            if (comboBox_Drives.Items.Count > 0)
            {
                comboBox_Drives.Enabled = true;

                // If there is previous selected combobox text, select the one.
                if (prevComboBoxText != null)
                {
                    comboBox_Drives.SelectedIndex = ReturnComboboxIndex(comboBox_Drives, prevComboBoxText) == -1 ? 0 : ReturnComboboxIndex(comboBox_Drives, prevComboBoxText);  // combobox 第一台
                }
            }
            else
            {
                comboBox_Drives.Enabled = false;
            }

            comboBox_Drives.SelectedIndexChanged += ComboBox_Drives_SelectedIndexChanged;
        }
        #endregion
        #region Media player operations
        /// <summary>
        /// Get the player window panel
        /// </summary>
        public Panel Panel_mediaPlayer
        {
            get { return panel_MediaPlayer; }
        }
        /// <summary>
        /// Set the volume of the media player
        /// </summary>
        /// <param name="volume">Range as from 0 to 100</param>
        public void SetMediaPlayerVolume(int volume)
        {
            player.Volume = (double)volume;
            settings.Volume = volume;
        }
        /// <summary>
        /// Get the volume of the media player
        /// </summary>
        /// <returns>Range as from 0 to 100</returns>
        public int GetMediaPlayerVolume()
        {
            return (int)player.Volume;
        }
        /// <summary>
        /// Set the enlargement ratio
        /// </summary>
        /// <param name="multi">Enlargement ratio. range as from 1 to 5</param>
        public void SetMediaPlayerMultiply(int multi)
        {
            player.Multi = multi;
            picWindow.Multi = multi;
            this.multiply = multi;
            player.SetDrawPosition();
            picWindow.SetDrawPosition();
        }
        /// <summary>
        /// Set the position to view a video on their enlarged screen
        /// </summary>
        /// <param name="rateX">Horizontal ratio from 0.0 to 1.0</param>
        /// <param name="rateY">Vertical ratio from 0.0 to 1.0</param>
        public void SetMediaPlayerViewPoint(double rateX, double rateY, int interval = 1)
        {
            //Keep the enlarged screen inside the player bounds
            //So the range of X, Y will be: 0.5/Multi - 1-0.5/Multi
            double boundedRateX = DataTrans.UlBound(rateX, 0.5 / (multiply), 1.0 - 0.5 / (multiply));
            double boundedRateY = DataTrans.UlBound(rateY, 0.5 / (multiply), 1.0 - 0.5 / (multiply));

            this.centerRateX = player.CenterRateX = picWindow.CenterRateX = boundedRateX;
            this.centerRateY = player.CenterRateY = picWindow.CenterRateY = boundedRateY;

            player.SetDrawPosition();
            picWindow.SetDrawPosition();
        }
        public void ResetMediaPlayerViewPoint()
        {
            ChangeScreenSetting(PosALLMenuItem);
        }
        #endregion
        #region Play list operations
        /// <summary>
        /// 播放下一段影片
        /// </summary>
        private bool PlayNext()
        {
            player.Next();
            return true;
        }

        /// <summary>
        /// 播放上一段影片
        /// </summary>
        private bool PlayPrev()
        {
            player.Prev();
            return true;
        }
        #endregion
        #region Screen operations
        /// <summary>
        /// This is the window screen options
        /// </summary>
        private enum ScreenState
        {
            /// <summary>
            /// This is no zoom screen option.
            /// </summary>
            ALL,
            /// <summary>
            /// Zoom the center screen option.
            /// </summary>
            CT,
            /// <summary>
            /// Zoom the top left corner screen option.
            /// </summary>
            TL,
            /// <summary>
            /// Zoom the top right corner screen option.
            /// </summary>
            TR,
            /// <summary>
            /// Zoom the bottom left corner screen option.
            /// </summary>
            BL,
            /// <summary>
            /// Zoom the bottom right corner screen option.
            /// </summary>
            BR,
            /// <summary>
            /// Zoom content user define.
            /// </summary>
            MANUAL
        }
        /// <summary>
        /// Switch the screen to the option the user selected
        /// </summary>
        /// <param name="sender">User selected</param>
        private void ChangeScreenSetting(Object sender)
        {
            // 選單切換目前勾選位置
            Action<ToolStripMenuItem, ScreenState, Image, Image> change = (ToolStripMenuItem menu, ScreenState ss, Image onIcon, Image offIcon) =>
            {
                if (menu.Name == ((ToolStripMenuItem)sender).Name)
                {
                    menu.Image = onIcon;
                    screenState = ss;
                }
                else
                {
                    menu.Image = offIcon;
                }
            };

            change(PosALLMenuItem, ScreenState.ALL, Properties.Resources.Position_ALL_on, Properties.Resources.Position_ALL_off);
            change(posCTMenuItem, ScreenState.CT, Properties.Resources.Position_Center, Properties.Resources.Position_Center_off);
            change(PosTLMenuItem, ScreenState.TL, Properties.Resources.Position_TL_on, Properties.Resources.Position_TL_off);
            change(PosTRMenuItem, ScreenState.TR, Properties.Resources.Position_TR_on, Properties.Resources.Position_TR_off);
            change(PosBLMenuItem, ScreenState.BL, Properties.Resources.Position_BL_on, Properties.Resources.Position_BL_off);
            change(PosBRMenuItem, ScreenState.BR, Properties.Resources.Position_BR_on, Properties.Resources.Position_BR_off);
            change(PosManualMenuItem, ScreenState.MANUAL, Properties.Resources.Position_Manual_on, Properties.Resources.Position_Manual_off);

            ApplyScreenPosition();
        }

        private void ApplyScreenPosition()
        {
            switch (screenState)
            {
                case ScreenState.ALL:
                    //Shrink screen
                    SetMediaPlayerMultiply(1);
                    //Position center
                    SetMediaPlayerViewPoint(0.5, 0.5, 50);
                    break;
                case ScreenState.CT:
                    SetMediaPlayerMultiply(2);

                    //The mid-point of entire play area
                    SetMediaPlayerViewPoint(0.5, 0.5, 50);
                    break;
                case ScreenState.TL:
                    SetMediaPlayerMultiply(2);
                    SetMediaPlayerViewPoint(0.25, 0.25, 50);
                    break;
                case ScreenState.TR:
                    SetMediaPlayerMultiply(2);
                    SetMediaPlayerViewPoint(0.75, 0.25, 50);
                    break;
                case ScreenState.BL:
                    SetMediaPlayerMultiply(2);
                    SetMediaPlayerViewPoint(0.25, 0.75, 50);
                    break;
                case ScreenState.BR:
                    SetMediaPlayerMultiply(2);
                    SetMediaPlayerViewPoint(0.75, 0.75, 50);
                    break;
                case ScreenState.MANUAL:
                    SetMediaPlayerMultiply(multiply);
                    SetMediaPlayerViewPoint(centerRateX, centerRateY, 1);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Speed change operations
        /// <summary>
        /// Switch the speed to the option the user selected
        /// </summary>
        /// <param name="speed">User selected</param>
        private void ChangePlaySpeedSetting(double speed)
        {
            playbackSpeed = player.Rate = speed;
        }
        #endregion
        #region Image capture operation
        /// <summary>
        /// キャプチャ画像を取得、保存する
        /// </summary>
        /// <returns>画像が取得に成功したかどうか</returns>
        private bool CaptureImage()
        {
            var playState = player.PlayState;
            switch (playState)
            {
                case DsPlayer.VideoPlayer.PLAYSTATE.NONE:
                case DsPlayer.VideoPlayer.PLAYSTATE.Ready:
                    return false; //File not loaded.
                case DsPlayer.VideoPlayer.PLAYSTATE.Playing:
                    // Pause picture survey
                    player.Pause();
                    break;
            }


            Image image;

            // No transparency capture in NEXTSTAGE compatible mode
            using (var frame = player.GetPicture(Path.Combine(Application.StartupPath, "ThumCreate.exe")))
            {
                if (frame == null)
                {
                    if (playState == DsPlayer.VideoPlayer.PLAYSTATE.Playing)
                    {
                        player.Pause(); // Resume playback (pause is used as start)
                    }
                    return (false);  //画像の取得が失敗したら終了する
                }
                //Fit the captured picture into the player window size,
                //keeping the picture's aspect ratio, for generating images to be saved.
                var pictWidth = Math.Min(panel_MediaPlayer.Width, (int)((double)panel_MediaPlayer.Height * frame.Width / frame.Height));
                var pictHeight = Math.Min(panel_MediaPlayer.Height, (int)((double)panel_MediaPlayer.Width * frame.Height / frame.Width));
                image = new Bitmap(pictWidth, pictHeight);

                // Resize and copt picture to image with correct size/AR ratio
                using (var g = Graphics.FromImage(image))
                {
                    g.DrawImage(frame, new Rectangle(0, 0, pictWidth, pictHeight), new Rectangle(0, 0, frame.Width, frame.Height), GraphicsUnit.Pixel);
                }
            }



            // Generate prompt to save the capture picture
            DateTime startTime, frameTime;
            //If is Rear -1 second than Front
            if (!dcfLists.Videos.ContainsKey(player.FilePath[0]))
            {
                startTime = System.IO.File.GetLastWriteTime(player.FilePath[0]);
                //change to the video start time, player PlayPosition = Date time - Start Date time
                startTime = startTime.AddSeconds(-player.MediaLength);
                frameTime = startTime.AddSeconds(player.PlayPosition);
            }
            else
            {
                startTime = dcfLists.Videos[player.FilePath[0]].FileDate;
                frameTime = startTime.AddSeconds(player.PlayPosition);
            }

            string FileNameFormatted = frameTime.ToString(Instance.DTFmtFile, System.Threading.Thread.CurrentThread.CurrentUICulture);

            // File.[Illegal chars]
            // https://learn.microsoft.com/en-us/windows/win32/fileio/naming-a-file
            // [character.*? : ] -> [character __ ]
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                FileNameFormatted = FileNameFormatted.Replace(c, '_');
            }

            using (var saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.InitialDirectory = Application.StartupPath;
                saveFileDialog1.Filter = Properties.Resources.STRING_SAVE_DIALOG_FILTER;
                saveFileDialog1.DefaultExt = ".jpg";        //Initial setting is jpg, but user can choose image format in diaglog. If the extension is different, save type prevail.
                saveFileDialog1.AddExtension = true;        //がオンの場合、拡張子を含まないファイル名が指定されると、拡張子が自動付与される
                saveFileDialog1.OverwritePrompt = true;
                saveFileDialog1.InitialDirectory = Path.GetDirectoryName(player.FilePath[0]);
                saveFileDialog1.FileName = FileNameFormatted;

                var trackBarValue = trackBarPlayPosition.Value;

                if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
                {
                    if (playState == DsPlayer.VideoPlayer.PLAYSTATE.Playing)
                    {
                        // Not drawing frame capturing screen, only restart playback if it was running.
                        // Resume playback
                        player.Pause(); // Currently this uses pause as start 
                    }
                    image.Dispose();
                    return (false);
                }

                // Include EXIF data in the saved picture file
                var exifProperty = (System.Drawing.Imaging.PropertyItem)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(System.Drawing.Imaging.PropertyItem));

                // EXIFの緯度経度
                int mapIndex = 0, chartIndex = 0;
                double longitude = -360.0, latitude = -360.0, direction = -360.0, speed = -360.0;

                // 地図データがあって、指定した位置にデータがある場合は、EXIFに緯度経度情報を付加する
                if (locationData.Count() > 0)
                {
                    mapIndex = (int)(trackBarValue / GetCEDInterval(mediaLength, locationData.Count()));
                }
                if (locationData.Count() > mapIndex)
                {
                    longitude = locationData[mapIndex].Lon;
                    latitude = locationData[mapIndex].Lat;
                    direction = locationData[mapIndex].Dir;
                }

                // EXIFにセンサー情報を付加する
                if (chartData.Count() > 0)
                {
                    chartIndex = (int)(trackBarValue / GetCEDInterval(mediaLength, chartData.Count()));
                }
                if (chartData.Count() > chartIndex)
                {
                    speed = chartData[chartIndex].Speed;
                }

                var ascii = Encoding.ASCII;
                Exif.AddTag(image, exifProperty, Exif.ID.MANUFACTURER, ascii.GetBytes("DormeLia\x0"));
                Exif.AddTag(image, exifProperty, Exif.ID.SOFTWARE, ascii.GetBytes(Properties.Resources.STRING_APPNAME + "\x0"));

                // Exif backed to version 2.1. 
                Exif.AddTag(image, exifProperty, Exif.ID.EXIF_VER, ascii.GetBytes("0210"));

                // [Recorded Time]
                Exif.AddTag(image, exifProperty, Exif.ID.RECORD_DATE, ascii.GetBytes(frameTime.ToString("yyyy:MM:dd HH:mm:ss\x0", CultureInfo.InvariantCulture)));

                //Add GPS information of EXIF to JPEG
                Exif.AddTag(image, exifProperty, Exif.ID.GPS_VER, new byte[] { 2, 0, 0, 0 });
                if (Maps.IsInRange(longitude, latitude))
                {
                    // [南北緯]
                    Exif.AddTag(image, exifProperty, Exif.ID.LAT_NorS, latitude >= 0 ? ascii.GetBytes("N\x0") : ascii.GetBytes("S\x0"));
                    Exif.AddTag(image, exifProperty, Exif.ID.LATITUDE, DataTrans.Degree2DmsRational(latitude));
                    // [東西緯]
                    Exif.AddTag(image, exifProperty, Exif.ID.LNG_EorW, longitude >= 0 ? ascii.GetBytes("E\x0") : ascii.GetBytes("W\x0"));
                    Exif.AddTag(image, exifProperty, Exif.ID.LONGITUDE, DataTrans.Degree2DmsRational(longitude));
                }

                // [速度]
                if (speed >= 0)
                {
                    Exif.AddTag(image, exifProperty, Exif.ID.SPEED_UNIT, ascii.GetBytes(Settings.SpeedUnit ? "M\x0" : "K\x0"));
                    Exif.AddTag(image, exifProperty, Exif.ID.SPEED, DataTrans.GetRational(speed));
                }

                // [方位][進行方向]
                if (direction >= 0 && direction < 360)
                {
                    Exif.AddTag(image, exifProperty, Exif.ID.DIR_UNIT, ascii.GetBytes("T\x0"));
                    Exif.AddTag(image, exifProperty, Exif.ID.DIR, DataTrans.GetRational(direction));
                }

                // [WGS84]
                Exif.AddTag(image, exifProperty, Exif.ID.GPSTYPE, ascii.GetBytes("WGS84\x0"));

                if (playState == DsPlayer.VideoPlayer.PLAYSTATE.Playing)
                {
                    // Not drawing frame capturing screen, only restart playback if it was running.
                    // Resume playback
                    player.Pause(); // Currently this uses pause as start 
                }
                // Save picture captured/per user direction 
                try
                {
                    switch (Path.GetExtension(saveFileDialog1.FileName.ToUpper()))
                    {
                        case ".JPG":
                            return ImageProcess.SaveFile(image, saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Jpeg, 90);

                        case ".PNG":
                            return ImageProcess.SaveFile(image, saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Png, 90);

                        case ".BMP":
                            return ImageProcess.SaveFile(image, saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp, 90);

                        default:
                            return false;
                    }
                }
                finally
                {
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                }
            }
        }
        #endregion
        #region Other events of the media player
        /// <summary>
        /// Set the screen of TV Window to full-screen
        /// </summary>
        private void Player_DoubleClicked(System.Object sender, System.EventArgs e)
        {
            player.FullScreen = !player.FullScreen;
        }

        /// <summary>
        /// メディアが変更された場合に呼び出される
        /// </summary>
        private void Player_MediaChange(System.Object sender, System.EventArgs e)
        {
            GetMediaLength();

            //Selected the playback speed
            player.Rate = playbackSpeed;

            switch (player.PlayerScreen)
            {
                case DsPlayer.VideoPlayer.PLAYERSCREEN.FrontOnly:
                case DsPlayer.VideoPlayer.PLAYERSCREEN.BothScreen:
                    labelFileName.Text = player.FilePath[0];
                    break;
                case DsPlayer.VideoPlayer.PLAYERSCREEN.RearOnly:
                case DsPlayer.VideoPlayer.PLAYERSCREEN.PinP:
                    labelFileName.Text = string.IsNullOrEmpty(this.player.FilePath[1]) ? this.player.FilePath[0] : this.player.FilePath[1];
                    break;
            }

            string currFile = this.player.FilePath[0];

            if (previousFilePath == currFile)
                return;

            previousFilePath = currFile;

            //詳細グラフデータの取得
            GetDataOfCurrentCED(currFile);

            playlistWindow.ChangeVideoSelection(currFile);

        }

        private double GetCEDInterval(double entryLength, int entryNumber)
        {
            return entryNumber > 0 ? Math.Min(100, entryLength * 1000 / entryNumber) : 100;
        }

        private double GetMediaLength()
        {
            DsPlayer.VideoPlayer.PLAYSTATE playState = player.PlayState;

            if (playState == DsPlayer.VideoPlayer.PLAYSTATE.NONE || playState == DsPlayer.VideoPlayer.PLAYSTATE.Ready)
            {
                this.mediaLength = 0;
            }
            else
            {
                this.mediaLength = player.MediaLength;
            }

            this.trackBarPlayPosition.Maximum = (int)(this.mediaLength * 1000);
            return this.mediaLength;
        }

        /// <summary>
        /// メディア状態変更イベントが呼び出された場合に呼び出される
        /// </summary>
        private void Player_StatusChange(System.Object sender, System.EventArgs e)
        {
            //Player tv window image capture matching position initialization
            player.SetDrawPosition();

            switch (player.PlayState)
            {
                case DsPlayer.VideoPlayer.PLAYSTATE.Playing:
                    labelDCFNo.Visible = labelFileName.Visible = true;
                    picWindow.Visible = false;
                    label_PlayState.Text = Properties.Resources.STRING_MEDIA_PLAYING;
                    button_Play.NormalBackGroundImage = Properties.Resources.bt_pause;
                    button_Play.PressedBackGroundImage = Properties.Resources.bt_pause_press;
                    button_Play.BackgroundImage = Properties.Resources.bt_pause;
                    button_Play.Refresh();
                    if (player.CurrentIndex >= 0)
                    {
                        switch (player.PlayerScreen)
                        {
                            case DsPlayer.VideoPlayer.PLAYERSCREEN.FrontOnly:
                            case DsPlayer.VideoPlayer.PLAYERSCREEN.BothScreen:
                                labelFileName.Text = player.FilePath[0];
                                break;
                            case DsPlayer.VideoPlayer.PLAYERSCREEN.RearOnly:
                            case DsPlayer.VideoPlayer.PLAYERSCREEN.PinP:
                                labelFileName.Text = string.IsNullOrEmpty(this.player.FilePath[1]) ? this.player.FilePath[0] : this.player.FilePath[1];
                                break;
                        }

                        if (playlistWindow != null)
                            playlistWindow.ChangeVideoSelection(player.FilePath[0]);
                    }
                    break;

                case DsPlayer.VideoPlayer.PLAYSTATE.Paused:
                    labelDCFNo.Visible = labelFileName.Visible = true;
                    picWindow.Visible = false;
                    label_PlayState.Text = Properties.Resources.STRING_MEDIA_PAUSE;
                    button_Play.NormalBackGroundImage = Properties.Resources.bt_play;
                    button_Play.PressedBackGroundImage = Properties.Resources.bt_play_press;
                    button_Play.BackgroundImage = Properties.Resources.bt_play;
                    button_Play.Refresh();
                    break;

                case DsPlayer.VideoPlayer.PLAYSTATE.Ready:
                    label_PlayState.Text = player.Count > 0 ? Properties.Resources.STRING_MEDIA_STOP : Properties.Resources.STRING_MEDIA_UNLOAD;
                    labelDCFNo.Visible = labelFileName.Visible = false;
                    labelTimeDisplay.Text = "--:--:--/--:--:--";
                    button_Play.NormalBackGroundImage = Properties.Resources.bt_play;
                    button_Play.PressedBackGroundImage = Properties.Resources.bt_play_press;
                    button_Play.BackgroundImage = Properties.Resources.bt_play;
                    break;

                case DsPlayer.VideoPlayer.PLAYSTATE.NONE:
                    label_PlayState.Text = Properties.Resources.STRING_MEDIA_STOP;
                    labelDCFNo.Visible = labelFileName.Visible = false;
                    labelTimeDisplay.Text = "--:--:--/--:--:--";
                    button_Play.NormalBackGroundImage = Properties.Resources.bt_play;
                    button_Play.PressedBackGroundImage = Properties.Resources.bt_play_press;
                    button_Play.BackgroundImage = Properties.Resources.bt_play;
                    break;

                default:
                    button_Play.NormalBackGroundImage = Properties.Resources.bt_play;
                    button_Play.PressedBackGroundImage = Properties.Resources.bt_play_press;
                    button_Play.BackgroundImage = Properties.Resources.bt_play;
                    break;
            }

            button_Play.Refresh();

            GetMediaLength();
        }

        /// <summary>
        /// 再生位置スライダーを動かすタイマーのイベントハンドラ登録
        /// </summary>
        private void RegistTimer()
        {
            sliderTimer.Tick += new EventHandler(Slider_Tick);
        }

        /// <summary>
        ///  再生位置スライダー用のタイマーが定期実行するメソッド
        /// </summary>
        private void Slider_Tick(System.Object sender, System.EventArgs e)
        {
            double playPosition;
            playPosition = player.PlayPosition;

            if (trackBarIsAuto)
            {
                if (playPosition >= 0 && playPosition <= this.mediaLength)
                {
                    trackBarPlayPosition.Value = (int)(playPosition * 1000);
                }
            }

            if (player.PlayState != DsPlayer.VideoPlayer.PLAYSTATE.Playing)
            {
                MoveLineOnChartPosition(GetCurrentDataIndex(trackBarPlayPosition.Value, this.mediaLength, chartData.Count()));
            }
        }

        /// <summary>
        /// 再生位置スライダーを動かすタイマーの制御
        /// </summary>
        /// <param name="timerAction_">TimerActions で取りうる値を指定する</param>
        private void CtrlTimer(TimerActions timerAction_ = TimerActions.TIMER_DO_NOTHING)
        {
            switch (timerAction_)
            {
                case TimerActions.TIMER_START:
                    //Start the timer.
                    sliderTimer.Start();
                    break;

                case TimerActions.TIMER_STOP:
                    //Stop the timer.
                    sliderTimer.Stop();
                    break;

                case TimerActions.TIMER_RESTART:
                    //Restart the timer.
                    sliderTimer.Stop();
                    sliderTimer.Start();
                    break;
            }
        }

        private void NoBusy(object s, System.EventArgs e)
        {
            busy = false;
        }

        private void MainForm_Activated(object s, System.EventArgs e)
        {
            player.MoveEnd(this);
        }

        private void MainForm_Deactivate(object s, System.EventArgs e)
        {
            player.MoveBegin(this);
        }

        public enum TimerActions
        {
            TIMER_DO_NOTHING = 0
            , TIMER_START
            , TIMER_STOP
            , TIMER_RESTART
        }
        #endregion
    }
}
