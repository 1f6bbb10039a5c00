/*
 * Plays a list of front-camera videos together with an optional paired rear-camera list, using one
 * FilterGraph for each side, and paints their current frames into a panel or a full-screen form.
 * Front and rear entries are paired by index; the front list sets the item count. OpenItem creates
 * the graphs, RunGraphs and PauseGraphs drive both sides together, and a 200 ms timer moves to the
 * next item when one ends. Each FrameReady invalidates the panel, and its Paint handler draws the
 * main frame with zoom and flip, plus an inset of the other camera in some modes.
 */
using DirectShow;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace DsPlayer
{
    /// <summary>
    /// 前面/背面カメラの動画を同期して再生するプレイヤー
    /// Plays the front list and the rear list in step and draws them into the given panel.
    /// </summary>
    public class VideoPlayer : IDisposable
    {
        #region Enums
        /// <summary>
        /// 再生状態
        /// </summary>
        public enum PLAYSTATE
        {
            /// <summary>
            /// NONE means no item is open, as after ClearPlayList.
            /// </summary>
            NONE,
            STOPPED,
            PLAYING,
            PAUSED,
            /// <summary>
            /// These aliases share values with the upper-case names, so a comparison using either
            /// name matches.
            /// </summary>
            Ready = STOPPED,
            Playing = PLAYING,
            Paused = PAUSED
        }

        /// <summary>
        /// 表示画面 (FRONT_REAR: 前面 + 背面の小画面、REAR_FRONT: 背面 + 前面の小画面)
        /// </summary>
        public enum PLAYERSCREEN
        {
            FRONT,
            REAR,
            FRONT_REAR,
            REAR_FRONT,
            /// <summary>
            /// SINGLE gets no special handling when drawing; like FRONT, it shows the front frame
            /// with no inset.
            /// </summary>
            SINGLE,
            FrontOnly = FRONT,
            RearOnly = REAR,
            BothScreen = FRONT_REAR,
            PinP = REAR_FRONT,
            PINP = REAR_FRONT
        }
        #endregion
        #region Events
        /// <summary>
        /// メディアが開かれた
        /// </summary>
        public event EventHandler MediaChanged;
        /// <summary>
        /// 再生状態が変わった
        /// </summary>
        public event EventHandler StatusChanged;
        /// <summary>
        /// メディアが開けなかった
        /// </summary>
        public event EventHandler MediaErrorOccured;
        /// <summary>
        /// 映像がダブルクリックされた
        /// </summary>
        public event EventHandler DoubleClicked;
        #endregion
        #region Member variables
        /// <summary>
        /// Interval in ms between end-of-file checks.
        /// </summary>
        private const int PollInterval = 200;
        /// <summary>
        /// How long, in ms, GetPicture waits for the helper process before killing it.
        /// </summary>
        private const int HelperTimeout = 30000;
        /// <summary>
        /// Seconds kept before Duration when capturing, so the requested time stays inside the
        /// file.
        /// </summary>
        private const double LastFrameMargin = 0.1;

        private readonly Panel panel;
        private readonly LogWriter log;
        /// <summary>
        /// Paired with rearList by index. Its Count is the item count.
        /// </summary>
        private readonly List<string> frontList = new List<string>();
        private readonly List<string> rearList = new List<string>();
        private readonly Timer pollTimer = new Timer();
        private FilterGraph frontGraph;
        private FilterGraph rearGraph;
        private Form fullScreenForm;
        /// <summary>
        /// -1 until an item is opened. OpenItem sets it even when the front file then fails to
        /// open.
        /// </summary>
        private int currentIndex = -1;
        private PLAYSTATE playState = PLAYSTATE.NONE;
        private PLAYERSCREEN playerScreen = PLAYERSCREEN.FRONT;
        /// <summary>
        /// Kept so that graphs opened later start with the same rate; volume below works the same
        /// way.
        /// </summary>
        private double rate = 1.0;
        private double volume = 100;
        private int multi = 1;
        private double centerRateX = 0.5;
        private double centerRateY = 0.5;
        private bool flip;
        /// <summary>
        /// Stops a tick from re-entering the handler while an earlier one is still inside Next or
        /// Stop.
        /// </summary>
        private bool inPoll;
        #endregion
        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="panel">映像を描画するパネル</param>
        /// <param name="dest">ログ出力先</param>
        /// <param name="logPath">ログファイルのパス</param>
        /// <param name="startupPath">アプリケーションのフォルダ</param>
        /// <param name="vrenderFront">前面のレンダラ設定</param>
        /// <param name="vrenderRear">背面のレンダラ設定</param>
        public VideoPlayer(Panel panel, LogWriter.OUTPUT_DEST dest, string logPath, string startupPath, int vrenderFront, int vrenderRear)
        {
            this.panel = panel;
            log = new LogWriter(dest, logPath);
            log.Write("VideoPlayer start : {0} (vrender {1}/{2})", startupPath, vrenderFront, vrenderRear);

            // The panel is repainted on every frame, so it is double-buffered to reduce flicker.
            SetDoubleBuffered(panel);
            panel.Paint += Screen_Paint;
            panel.MouseDoubleClick += Screen_MouseDoubleClick;

            pollTimer.Interval = PollInterval;
            pollTimer.Tick += PollTimer_Tick;
            // The timer runs for the player's whole lifetime; each tick does nothing unless
            // playing.
            pollTimer.Start();
        }
        #endregion
        #region Properties
        /// <summary>
        /// 項目数
        /// </summary>
        public int Count
        {
            get { return frontList.Count; }
        }

        /// <summary>
        /// 現在の項目 (無い場合は -1)。設定するとその項目を開く (停止/一時停止のまま)
        /// </summary>
        public int CurrentIndex
        {
            get { return currentIndex; }
            set
            {
                // Out-of-range values are ignored without any error.
                if (value < 0 || value >= Count)
                {
                    return;
                }
                // Captured so the new item continues in the same state: playing keeps playing,
                // paused stays paused, and anything else ends as STOPPED.
                PLAYSTATE before = playState;
                if (!OpenItem(value))
                {
                    return;
                }
                switch (before)
                {
                    case PLAYSTATE.PLAYING:
                        RunGraphs();
                        break;
                    case PLAYSTATE.PAUSED:
                        PauseGraphs();
                        break;
                    default:
                        SetState(PLAYSTATE.STOPPED);
                        break;
                }
            }
        }

        /// <summary>
        /// [0] 前面のパス、[1] 背面のパス (無い場合は "")
        /// </summary>
        public string[] FilePath
        {
            get
            {
                if (currentIndex < 0 || currentIndex >= Count)
                {
                    // Also returned when no item has been opened.
                    return new string[] { "", "" };
                }
                return new string[] { frontList[currentIndex], GetRearPath(currentIndex) };
            }
        }

        /// <summary>
        /// 再生位置 (秒)
        /// </summary>
        public double PlayPosition
        {
            get { return frontGraph != null ? frontGraph.CurrentPosition : 0; }
            set
            {
                if (frontGraph == null)
                {
                    return;
                }
                // Clamped to the range 0 to the front Duration. The rear position is clamped to
                // its own duration, so a shorter rear file waits at its end.
                double position = Math.Max(0, Math.Min(frontGraph.Duration, value));
                frontGraph.CurrentPosition = position;
                if (rearGraph != null)
                {
                    rearGraph.CurrentPosition = Math.Min(rearGraph.Duration, position);
                }
            }
        }

        /// <summary>
        /// メディアの長さ (秒)
        /// </summary>
        public double MediaLength
        {
            get { return frontGraph != null ? frontGraph.Duration : 0; }
        }

        /// <summary>
        /// 再生速度 (1.0 = 標準)
        /// </summary>
        public double Rate
        {
            get { return rate; }
            set
            {
                // Zero and negative values are ignored; a valid rate is applied at once to any
                // open graphs.
                if (value <= 0)
                {
                    return;
                }
                rate = value;
                if (frontGraph != null)
                {
                    frontGraph.Rate = rate;
                }
                if (rearGraph != null)
                {
                    rearGraph.Rate = rate;
                }
            }
        }

        /// <summary>
        /// 音量 (0～100)
        /// </summary>
        public double Volume
        {
            get { return volume; }
            set
            {
                // Only the front graph gets this volume. The rear graph is opened muted, so sound
                // comes from the front file only.
                volume = Math.Max(0, Math.Min(100, value));
                if (frontGraph != null)
                {
                    frontGraph.Volume = (int)volume;
                }
            }
        }

        /// <summary>
        /// 再生状態
        /// </summary>
        public PLAYSTATE PlayState
        {
            get { return playState; }
        }

        /// <summary>
        /// 表示画面
        /// </summary>
        public PLAYERSCREEN PlayerScreen
        {
            get { return playerScreen; }
            set
            {
                playerScreen = value;
                // Only triggers a redraw; the graphs are not touched.
                SetDrawPosition();
            }
        }

        /// <summary>
        /// 前面/背面の同時表示に対応しているか
        /// </summary>
        public bool SupportMultiScreen
        {
            get { return true; }
        }

        /// <summary>
        /// 拡大率 (1～5)
        /// </summary>
        public int Multi
        {
            get { return multi; }
            // For example, 7 becomes 5 and 0 becomes 1. Takes effect on the next repaint.
            set { multi = Math.Max(1, Math.Min(5, value)); }
        }

        /// <summary>
        /// 拡大表示部分の中心 (横 0～1)
        /// </summary>
        public double CenterRateX
        {
            get { return centerRateX; }
            set { centerRateX = Math.Max(0, Math.Min(1, value)); }
        }

        /// <summary>
        /// 拡大表示部分の中心 (縦 0～1)
        /// </summary>
        public double CenterRateY
        {
            get { return centerRateY; }
            set { centerRateY = Math.Max(0, Math.Min(1, value)); }
        }

        /// <summary>
        /// 左右反転
        /// </summary>
        public bool Flip
        {
            get { return flip; }
            set
            {
                flip = value;
                SetDrawPosition();
            }
        }

        /// <summary>
        /// 全画面表示
        /// </summary>
        public bool FullScreen
        {
            get { return fullScreenForm != null; }
            set
            {
                if (value == FullScreen)
                {
                    return;
                }
                if (value)
                {
                    ShowFullScreen();
                }
                else
                {
                    // The field is cleared before Close, so FullScreen already reads false while
                    // the form closes and the FormClosed handler has nothing to clear.
                    Form form = fullScreenForm;
                    fullScreenForm = null;
                    form.Close();
                    form.Dispose();
                    panel.Invalidate();
                }
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// プレイリストを空にする
        /// </summary>
        public void ClearPlayList()
        {
            // Graphs are closed before the lists are emptied. Setting NONE raises StatusChanged
            // only if the state actually changes.
            CloseMedia();
            frontList.Clear();
            rearList.Clear();
            currentIndex = -1;
            SetState(PLAYSTATE.NONE);
            SetDrawPosition();
        }

        /// <summary>
        /// プレイリストに追加する
        /// </summary>
        /// <param name="list">ファイルパスの一覧</param>
        /// <param name="play">追加後に再生する</param>
        /// <param name="target">0 = 前面, 1 = 背面 ("" = 背面無し)</param>
        public void AddPlaylist(List<string> list, bool play, int target)
        {
            // Target 1 appends to the rear list; any other value appends to the front list. The
            // lists are paired by position, so rear items must be added in the same order. A
            // missing or "" rear entry means that item plays front only.
            if (list != null)
            {
                (target == 1 ? rearList : frontList).AddRange(list);
            }
            log.Write("AddPlaylist target {0} : {1} items", target, list != null ? list.Count : 0);
            if (play)
            {
                Play();
            }
        }

        /// <summary>
        /// 再生する (何も開いていない場合は現在の項目か先頭を開く)
        /// </summary>
        public void Play()
        {
            if (Count == 0)
            {
                return;
            }
            // Opens the current index if it is valid, otherwise the first item. If opening fails,
            // OpenItem has already raised MediaErrorOccured.
            if (frontGraph == null && !OpenItem(currentIndex >= 0 && currentIndex < Count ? currentIndex : 0))
            {
                return;
            }
            RunGraphs();
        }

        /// <summary>
        /// 一時停止する (一時停止中は再開する)
        /// </summary>
        public void Pause()
        {
            if (frontGraph == null)
            {
                return;
            }
            // STOPPED and NONE are left as they are, so Pause never starts playback.
            switch (playState)
            {
                case PLAYSTATE.PLAYING:
                    PauseGraphs();
                    break;
                case PLAYSTATE.PAUSED:
                    RunGraphs();
                    break;
            }
        }

        /// <summary>
        /// 停止する (再生位置は先頭に戻る)
        /// </summary>
        public void Stop()
        {
            if (frontGraph != null)
            {
                frontGraph.Stop();
                if (rearGraph != null)
                {
                    rearGraph.Stop();
                }
                // Both graphs are stopped first, then both are rewound through the PlayPosition
                // setter.
                PlayPosition = 0;
            }
            // Becomes NONE when the list is empty, since there is nothing left to play.
            SetState(Count > 0 ? PLAYSTATE.STOPPED : PLAYSTATE.NONE);
        }

        /// <summary>
        /// 次の項目へ (一時停止中は一時停止のまま、それ以外は再生)
        /// </summary>
        public void Next()
        {
            // Does nothing at the last item.
            if (currentIndex + 1 < Count)
            {
                MoveTo(currentIndex + 1);
            }
        }

        /// <summary>
        /// 前の項目へ (一時停止中は一時停止のまま、それ以外は再生)
        /// </summary>
        public void Prev()
        {
            if (currentIndex > 0)
            {
                MoveTo(currentIndex - 1);
            }
        }

        /// <summary>
        /// 現在の画面、拡大、反転で描画し直す
        /// </summary>
        public void SetDrawPosition()
        {
            // All drawing happens in the Paint handler; invalidating queues a repaint for the
            // panel and, if shown, the full-screen form.
            panel.Invalidate();
            if (fullScreenForm != null)
            {
                fullScreenForm.Invalidate();
            }
        }

        /// <summary>
        /// フォームの移動開始 (描画はそのまま)
        /// </summary>
        public void MoveBegin(Form form)
        {
        }

        /// <summary>
        /// フォームの移動終了 (描画し直す)
        /// </summary>
        public void MoveEnd(Form form)
        {
            // Repaints once the move is over.
            SetDrawPosition();
        }

        /// <summary>
        /// 大きく表示しているカメラの現在のフレームを画像取得ツールで取得する
        /// </summary>
        /// <param name="helperPath">ThumCreate.exe のパス</param>
        /// <returns>画像 (失敗時は null)</returns>
        public Bitmap GetPicture(string helperPath)
        {
            if (frontGraph == null)
            {
                return null;
            }
            // Captures the camera currently drawn large, which is the front camera whenever the
            // rear graph is not open.
            FilterGraph graph = IsRearMain() ? rearGraph : frontGraph;
            // Clamped to the range 0 to Duration - 0.1. For example, with duration 60 and position
            // 60, the capture time is 59.9.
            double seconds = Math.Max(0, Math.Min(graph.Duration - LastFrameMargin, PlayPosition));
            string output = Path.Combine(Path.GetTempPath(), "DsPlayer_" + Guid.NewGuid().ToString("N") + ".png");
            // Helper arguments are the quoted video path, the time in seconds with up to three
            // decimals in the invariant culture, and the quoted output path.
            string arguments = "\"" + graph.FileName + "\" " + seconds.ToString("0.###", CultureInfo.InvariantCulture) + " \"" + output + "\"";
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(helperPath, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process p = Process.Start(info))
                {
                    if (!p.WaitForExit(HelperTimeout))
                    {
                        p.Kill();
                        log.Write("GetPicture: timeout {0}", arguments);
                        return null;
                    }
                    // Success needs both exit code 0 and an existing output PNG.
                    if (p.ExitCode != 0 || !File.Exists(output))
                    {
                        log.Write("GetPicture: failed ({0}) {1}", p.ExitCode, arguments);
                        return null;
                    }
                }
                // A bitmap loaded from a file keeps that file locked, so the returned copy is made
                // and the loaded bitmap disposed before finally deletes the temp file.
                using (Bitmap tmp = new Bitmap(output))
                {
                    return new Bitmap(tmp);
                }
            }
            catch (Exception ex)
            {
                log.Write("GetPicture: {0}", ex);
                return null;
            }
            finally
            {
                // The temp file is removed on every path; errors while deleting are ignored.
                try
                {
                    if (File.Exists(output))
                    {
                        File.Delete(output);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 解放する
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first so no tick touches the graphs while they are being
            // closed.
            pollTimer.Stop();
            pollTimer.Dispose();
            // Closes and disposes the full-screen form if it is shown.
            FullScreen = false;
            CloseMedia();
            panel.Paint -= Screen_Paint;
            panel.MouseDoubleClick -= Screen_MouseDoubleClick;
        }
        #endregion
        #region Private methods
        private string GetRearPath(int index)
        {
            // The rear list may be shorter than the front list or contain null; both mean this
            // item has no rear file.
            return index < rearList.Count && rearList[index] != null ? rearList[index] : "";
        }

        private bool IsRearMain()
        {
            // If REAR or REAR_FRONT is selected but the rear graph is not open, the front camera
            // is drawn large.
            return (playerScreen == PLAYERSCREEN.REAR || playerScreen == PLAYERSCREEN.REAR_FRONT) && rearGraph != null;
        }

        private void SetState(PLAYSTATE state)
        {
            // StatusChanged fires only on an actual change.
            if (playState == state)
            {
                return;
            }
            playState = state;
            log.Write("PlayState : {0}", state);
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 項目を開く。開けない場合は STOPPED にして MediaErrorOccured を発生させる
        /// </summary>
        private bool OpenItem(int index)
        {
            // The previous graphs are closed first, so after a failed open no graph remains open.
            CloseMedia();
            currentIndex = index;
            string front = frontList[index];
            string rear = GetRearPath(index);

            FilterGraph graph = new FilterGraph();
            // The front file must open. On failure the state becomes STOPPED, the view is redrawn,
            // MediaErrorOccured is raised and false is returned.
            if (graph.RenderFile(front) != FilterGraph.S_OK)
            {
                log.Write("Open error : {0}", front);
                graph.Dispose();
                SetState(PLAYSTATE.STOPPED);
                SetDrawPosition();
                MediaErrorOccured?.Invoke(this, EventArgs.Empty);
                return false;
            }
            // The new graph takes the stored rate and volume before it is hooked up and stored.
            graph.Rate = rate;
            graph.Volume = (int)volume;
            graph.FrameReady += Graph_FrameReady;
            frontGraph = graph;

            if (rear != "")
            {
                graph = new FilterGraph();
                // A rear failure is only logged; the item then plays front only.
                if (graph.RenderFile(rear) == FilterGraph.S_OK)
                {
                    graph.Rate = rate;
                    graph.Volume = 0;
                    graph.FrameReady += Graph_FrameReady;
                    rearGraph = graph;
                }
                else
                {
                    log.Write("Open error (rear) : {0}", rear);
                    graph.Dispose();
                }
            }

            log.Write("Open [{0}] {1} {2} ({3}s)", index, front, rear, frontGraph.Duration);
            SetDrawPosition();
            // Raised only after the front file opened successfully.
            MediaChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private void CloseMedia()
        {
            if (frontGraph != null)
            {
                // Unsubscribed before disposal so the player no longer reacts to this graph's
                // frames.
                frontGraph.FrameReady -= Graph_FrameReady;
                frontGraph.Dispose();
                frontGraph = null;
            }
            if (rearGraph != null)
            {
                rearGraph.FrameReady -= Graph_FrameReady;
                rearGraph.Dispose();
                rearGraph = null;
            }
        }

        private void RunGraphs()
        {
            // Callers make sure frontGraph is open before calling this.
            frontGraph.Run();
            if (rearGraph != null)
            {
                rearGraph.Run();
            }
            SetState(PLAYSTATE.PLAYING);
        }

        private void PauseGraphs()
        {
            frontGraph.Pause();
            if (rearGraph != null)
            {
                rearGraph.Pause();
            }
            SetState(PLAYSTATE.PAUSED);
        }

        private void MoveTo(int index)
        {
            PLAYSTATE before = playState;
            if (!OpenItem(index))
            {
                return;
            }
            // A paused player stays paused on the new item; any other state, including STOPPED,
            // starts playback.
            if (before == PLAYSTATE.PAUSED)
            {
                PauseGraphs();
            }
            else
            {
                RunGraphs();
            }
        }

        /// <summary>
        /// 再生位置を監視し、ファイルの終わりで次の項目へ、最後の項目の終わりで停止する
        /// </summary>
        private void PollTimer_Tick(object sender, EventArgs e)
        {
            // Only acts while an item is open and playing.
            if (inPoll || frontGraph == null || playState != PLAYSTATE.PLAYING)
            {
                return;
            }
            inPoll = true;
            try
            {
                // The end of a file is detected when its position reaches its duration, checked at
                // most every 200 ms.
                if (frontGraph.CurrentPosition >= frontGraph.Duration)
                {
                    if (currentIndex + 1 < Count)
                    {
                        // The state is PLAYING here, so Next starts the next item playing.
                        Next();
                    }
                    else
                    {
                        // At the end of the last item, Stop rewinds to the start and sets STOPPED.
                        Stop();
                    }
                }
            }
            finally
            {
                inPoll = false;
            }
        }

        private void Graph_FrameReady(object sender, EventArgs e)
        {
            SetDrawPosition();
        }

        private void Screen_Paint(object sender, PaintEventArgs e)
        {
            // The panel and the full-screen form share this handler; each draws into its own
            // client rectangle.
            DrawScreen(e.Graphics, ((Control)sender).ClientRectangle);
        }

        private void Screen_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            DoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 大きい画面と小画面を描画する
        /// </summary>
        private void DrawScreen(Graphics g, Rectangle bounds)
        {
            // With no item open, nothing is drawn over the control's background.
            if (frontGraph == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            g.FillRectangle(Brushes.Black, bounds);

            bool rearMain = IsRearMain();
            Bitmap main = rearMain ? rearGraph.Frame : frontGraph.Frame;
            Bitmap sub = null;
            // An inset appears only in FRONT_REAR with a rear graph open, or in REAR_FRONT when
            // the rear camera is main. The other modes draw no inset.
            if (playerScreen == PLAYERSCREEN.FRONT_REAR && rearGraph != null)
            {
                sub = rearGraph.Frame;
            }
            else if (playerScreen == PLAYERSCREEN.REAR_FRONT && rearMain)
            {
                sub = frontGraph.Frame;
            }

            // If the main frame is not available yet, the inset is placed against the whole
            // bounds.
            Rectangle area = bounds;
            if (main != null)
            {
                RectangleF src = GetSourceRect(main.Size);
                area = FitRect(src.Size, bounds);
                DrawPicture(g, main, src, area);
            }
            if (sub != null)
            {
                // The inset is a quarter of the main area's width, its height follows its aspect
                // ratio, and it sits 4 px in from the bottom-right corner. For example, an
                // 800-wide area and a 1280x720 frame give a 200x112 inset. The inset shows the
                // whole frame without zoom.
                int width = area.Width / 4;
                int height = width * sub.Height / sub.Width;
                Rectangle dst = new Rectangle(area.Right - width - 4, area.Bottom - height - 4, width, height);
                DrawPicture(g, sub, new RectangleF(0, 0, sub.Width, sub.Height), dst);
                g.DrawRectangle(Pens.White, dst);
            }
        }

        /// <summary>
        /// 拡大表示する部分 (表示上の中心 CenterRateX/Y、大きさ 1/Multi)
        /// </summary>
        private RectangleF GetSourceRect(Size size)
        {
            // Example: a 1920x1080 frame with Multi 2 and centre 0.5/0.5 gives 960x540 at
            // (480,270). With CenterRateX 0.9, x is clamped to 960 so the rectangle stays inside
            // the frame.
            double width = (double)size.Width / multi;
            double height = (double)size.Height / multi;
            // With flip on, the image is mirrored when drawn, so the X centre is mirrored too;
            // CenterRateX then still refers to the on-screen position.
            double centerX = (flip ? 1.0 - centerRateX : centerRateX) * size.Width;
            double centerY = centerRateY * size.Height;
            double x = Math.Max(0, Math.Min(size.Width - width, centerX - width / 2));
            double y = Math.Max(0, Math.Min(size.Height - height, centerY - height / 2));
            return new RectangleF((float)x, (float)y, (float)width, (float)height);
        }

        /// <summary>
        /// 縦横比を保って bounds の中央に収める
        /// </summary>
        private static Rectangle FitRect(SizeF size, Rectangle bounds)
        {
            // Example: fitting 960x540 into 800x600 gives scale 0.8333, so the image is 800x450,
            // placed 75 px from the top.
            double scale = Math.Min(bounds.Width / size.Width, bounds.Height / size.Height);
            int width = (int)(size.Width * scale);
            int height = (int)(size.Height * scale);
            return new Rectangle(bounds.X + (bounds.Width - width) / 2, bounds.Y + (bounds.Height - height) / 2, width, height);
        }

        private void DrawPicture(Graphics g, Bitmap bmp, RectangleF src, Rectangle dst)
        {
            // DrawImage maps src onto the shape given by the upper-left, upper-right and
            // lower-left points. Swapping left and right when flip is on mirrors the image
            // horizontally.
            PointF[] points = flip
                ? new PointF[] { new PointF(dst.Right, dst.Top), new PointF(dst.Left, dst.Top), new PointF(dst.Right, dst.Bottom) }
                : new PointF[] { new PointF(dst.Left, dst.Top), new PointF(dst.Right, dst.Top), new PointF(dst.Left, dst.Bottom) };
            g.DrawImage(bmp, points, src, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 枠無し最大化の最前面フォームに映像を表示する
        /// </summary>
        private void ShowFullScreen()
        {
            // A borderless, topmost form covering the screen that contains the panel, with no
            // taskbar button.
            Form form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                Bounds = Screen.FromControl(panel).Bounds,
                WindowState = FormWindowState.Maximized,
                TopMost = true,
                ShowInTaskbar = false,
                BackColor = Color.Black,
                KeyPreview = true
            };
            SetDoubleBuffered(form);
            // Uses the same handlers as the panel, so drawing and double-click behave the same
            // way.
            form.Paint += Screen_Paint;
            form.MouseDoubleClick += Screen_MouseDoubleClick;
            form.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    // Goes through the property, so the form is closed, disposed and the panel
                    // repainted.
                    FullScreen = false;
                }
            };
            form.FormClosed += (s, e) =>
            {
                // Also clears the field when the form is closed some other way. The check skips
                // this when the field is already null or refers to a different form.
                if (fullScreenForm == s)
                {
                    fullScreenForm = null;
                }
            };
            fullScreenForm = form;
            form.Show();
        }

        private static void SetDoubleBuffered(Control control)
        {
            // DoubleBuffered is a protected member of Control, so reflection is used to set it on
            // controls that are not subclassed.
            PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            property.SetValue(control, true, null);
        }
        #endregion
    }
}
