/*
 * Shows the loaded folder's videos, still pictures and events as three owner-drawn tabbed lists
 * inside the main window's title-list panel. A left click or Enter on a row either starts playback
 * on the shared video player or shows a still in the main window's picture window. The Load
 * methods replace each list's backing path list and its rows, so a row index is also an index into
 * that list and, for videos, into the player's order. Every row asks for a thumbnail keyed by file
 * path: a background thread takes paths from a queue, makes or reuses a cached PNG, scales it and
 * passes it back through BeginInvoke. The UI-thread SetThumb then stores the bitmap and repaints
 * all three lists. The queue, the queued-path set and the thumbnail dictionary are the state
 * shared between the Load methods, the worker and SetThumb.
 */
#region Includes

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Properties;
using VIDEOP = DsPlayer.VideoPlayer;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// 動画・静止画・イベントの一覧（メイン画面のタイトルリスト領域に表示）
    /// </summary>
    public class PlayListWindow : Form
    {
        #region 列挙型

        /// <summary>
        /// 再生する項目の種類
        /// </summary>
        public enum PLAY_TARGET
        {
            /// <summary>動画（プレイリストの順番）</summary>
            FILE,
            /// <summary>イベント（イベント一覧の順番）</summary>
            EVENT,
            /// <summary>静止画（静止画一覧の順番）</summary>
            PICTURE
        }

        #endregion

        #region プライベートフィールド

        /// <summary>
        /// Size of the cached thumbnail files; the lists draw them at half this size, 80 by 45.
        /// </summary>
        private const int ThumbWidth = 160;
        private const int ThumbHeight = 90;

        /// <summary>
        /// Colours for the background, the text, the selected-row highlight, and the fill shown
        /// where no thumbnail exists yet or around a scaled one.
        /// </summary>
        private readonly Color listBackColor = Color.FromArgb(32, 32, 32);
        private readonly Color listForeColor = Color.White;
        private readonly Color listSelectColor = Color.FromArgb(0, 84, 153);
        private readonly Color blankColor = Color.FromArgb(48, 48, 48);

        /// <summary>
        /// Shared with the main window: PlayItem sets its CurrentIndex, and ShowPicture reads its
        /// screen layout, flip and trim settings.
        /// </summary>
        private readonly VIDEOP player;
        private readonly OriginalTabControl tabControl;
        private readonly TabPage tabPageVideos;
        private readonly TabPage tabPagePictures;
        private readonly TabPage tabPageEvents;
        private readonly ListView listViewVideos;
        private readonly ListView listViewPictures;
        private readonly ListView listViewEvents;
        private readonly ImageList rowImages;
        private readonly Size rowImageSize;

        /// <summary>
        /// Each list's rows are in the same order as these lists, so a row index is used directly
        /// as an index into them.
        /// </summary>
        private List<string> videoPaths = new List<string>();
        private List<string> picturePaths = new List<string>();
        private List<EventData> events = new List<EventData>();
        /// <summary>
        /// Maps a front picture path to its rear picture path; a missing entry means the picture is
        /// shown with no rear image.
        /// </summary>
        private Dictionary<string, string> rearPictures = new Dictionary<string, string>();

        // 一覧に表示するサムネイル（キー：ファイルパス）
        private readonly Dictionary<string, Bitmap> thumbs = new Dictionary<string, Bitmap>();
        // サムネイル作成待ちのファイル（バックグラウンドで作成）
        private readonly BlockingCollection<string> thumbQueue = new BlockingCollection<string>();
        /// <summary>
        /// Paths already waiting in thumbQueue, so a path listed more than once, such as a video
        /// and its events, is queued once.
        /// </summary>
        private readonly HashSet<string> queuedPaths = new HashSet<string>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ：メイン画面の panelTitlelist に自身を配置する
        /// </summary>
        public PlayListWindow(VIDEOP player, MainForm mainForm)
        {
            this.player = player;

            // Setting TopLevel to false is what allows this Form to be added as a child control of
            // the panel below.
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Fill;
            BackColor = listBackColor;
            ForeColor = listForeColor;

            // A non-positive scale falls back to 1; with 1.5 the font becomes 13.5 pt.
            float fontMulti = mainForm.FontMulti > 0 ? mainForm.FontMulti : 1f;
            Font = new Font("Arial", 9f * fontMulti);

            // 行の高さをサムネイルに合わせるための ImageList（画像は自前で描画する）
            rowImageSize = new Size(ThumbWidth / 2, ThumbHeight / 2);
            // The ImageList holds no images; as SmallImageList its 80 by 49 size makes each
            // Details row at least 49 pixels high, leaving 2 pixels above and below a 45-pixel
            // thumbnail.
            rowImages = new ImageList();
            rowImages.ImageSize = new Size(rowImageSize.Width, rowImageSize.Height + 4);

            // Each ListView carries its PLAY_TARGET in Tag, so the shared click and key handlers
            // know which list raised the event.
            listViewVideos = CreateListView(PLAY_TARGET.FILE);
            listViewPictures = CreateListView(PLAY_TARGET.PICTURE);
            listViewEvents = CreateListView(PLAY_TARGET.EVENT);
            tabPageVideos = CreateTabPage(listViewVideos);
            tabPagePictures = CreateTabPage(listViewPictures);
            tabPageEvents = CreateTabPage(listViewEvents);

            tabControl = new OriginalTabControl();
            tabControl.Dock = DockStyle.Fill;
            tabControl.BgColor = Color.FromArgb(6, 6, 6);
            tabControl.NormalTabs = new OriginalTabControl.TabProperties
            {
                BackColor = Color.FromArgb(6, 6, 6),
                TextColor = Color.FromArgb(160, 160, 160),
                Border = new OriginalTabControl.Borders { Color = Color.Empty, Width = 0f }
            };
            tabControl.ActiveTabs = new OriginalTabControl.TabProperties
            {
                BackColor = listBackColor,
                TextColor = listForeColor,
                Border = new OriginalTabControl.Borders { Color = Color.FromArgb(96, 96, 96), Width = 1f }
            };
            // The tabs are shown in this order: Video, Picture, Event.
            tabControl.TabPages.Add(tabPageVideos);
            tabControl.TabPages.Add(tabPagePictures);
            tabControl.TabPages.Add(tabPageEvents);
            Controls.Add(tabControl);
            SetTabTitles();

            // Find searches nested controls; if no control named panelTitlelist exists, indexing
            // [0] throws and construction fails.
            mainForm.Controls.Find("panelTitlelist", true)[0].Controls.Add(this);

            // The worker blocks on the queue for the window's lifetime; as a background thread it
            // does not keep the process alive, and Dispose ends its loop.
            Thread thumbThread = new Thread(ThumbWorker) { IsBackground = true, Name = "ThumbCreate" };
            thumbThread.Start();
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 動画一覧を読み込む（プレイリストと同じ順番）
        /// </summary>
        public void LoadFiles(Dictionary<string, DCFInfo> videos, Dictionary<string, string> rears)
        {
            // 新しいフォルダの読み込み：前のフォルダのサムネイル作成待ちを取り消す
            string dummy;
            // TryTake drains pending paths without blocking; a path the worker has already taken
            // still finishes and is stored.
            while (thumbQueue.TryTake(out dummy))
            {
            }
            // Cleared together with the queue so files from the new folder, or the same files
            // again, can be queued afresh.
            queuedPaths.Clear();

            // PlayItem uses a video row index directly as player.CurrentIndex, so this value order
            // must match the player's file order.
            videoPaths = videos.Values.Select(d => d.FilePath).ToList();
            FillList(listViewVideos, videos.Values.Select(d => new string[] { d.FilePath, FormatDate(d.FileDate), FolderFileName(d.FilePath) }));
            SetTabTitles();
        }

        /// <summary>
        /// 静止画一覧を読み込む
        /// </summary>
        public void LoadPictures(Dictionary<string, DCFInfo> pictures, Dictionary<string, string> rearPictures)
        {
            picturePaths = pictures.Values.Select(d => d.FilePath).ToList();
            // A null map becomes an empty one, so ShowPicture can look up rear images without a
            // null check.
            this.rearPictures = rearPictures ?? new Dictionary<string, string>();
            FillList(listViewPictures, pictures.Values.Select(d => new string[] { d.FilePath, FormatDate(d.FileDate), FolderFileName(d.FilePath) }));
            SetTabTitles();
        }

        /// <summary>
        /// イベント一覧を読み込む
        /// </summary>
        public void LoadEvents(List<EventData> events, Dictionary<string, string> rears)
        {
            // The list is copied, so later changes to the caller's list cannot shift it against
            // the rows built here.
            this.events = events == null ? new List<EventData>() : new List<EventData>(events);
            // Event rows use the video path as their key, so they share that video's thumbnail;
            // the name column shows the event name above folder/file on two lines.
            FillList(listViewEvents, this.events.Select(d => new string[] { d.Path, FormatDate(d.Date), d.Event + "\n" + FolderFileName(d.Path) }));
            SetTabTitles();
        }

        /// <summary>
        /// 指定した項目を再生・表示する
        /// </summary>
        /// <param name="index">各一覧での番号</param>
        /// <param name="target">一覧の種類</param>
        public void PlayItem(int index, PLAY_TARGET target)
        {
            // A target value outside the three cases does nothing.
            switch (target)
            {
                case PLAY_TARGET.FILE:
                    // The index must be valid both for the rows and for the player, so
                    // CurrentIndex is never set beyond the player's count.
                    if (index < 0 || index >= videoPaths.Count || index >= player.Count)
                    {
                        return;
                    }
                    // The picture display closes and the Video tab is selected before playback
                    // starts.
                    ExitToNormalMode();
                    player.CurrentIndex = index;
                    player.Play();
                    break;

                case PLAY_TARGET.EVENT:
                    if (index < 0 || index >= events.Count)
                    {
                        return;
                    }
                    // IndexOf picks the first video with the event's path; an event whose file is
                    // not in the video list is ignored.
                    int fileIndex = videoPaths.IndexOf(events[index].Path);
                    if (fileIndex < 0 || fileIndex >= player.Count)
                    {
                        return;
                    }
                    // Unlike FILE, the tab stays on Events and the event row is the one selected.
                    SelectRow(listViewEvents, index);
                    HidePictureWindow();
                    player.CurrentIndex = fileIndex;
                    player.Play();
                    break;

                case PLAY_TARGET.PICTURE:
                    if (index < 0 || index >= picturePaths.Count)
                    {
                        return;
                    }
                    ShowPicture(index);
                    break;
            }
        }

        /// <summary>
        /// 再生中の動画の行を選択する（再生はしない）
        /// </summary>
        public void ChangeVideoSelection(string file)
        {
            // An unknown file gives -1, which SelectRow ignores.
            SelectRow(listViewVideos, videoPaths.IndexOf(file));
        }

        /// <summary>
        /// 静止画表示を終了し、動画一覧に戻る
        /// </summary>
        public void ExitToNormalMode()
        {
            HidePictureWindow();
            tabControl.SelectedTab = tabPageVideos;
        }

        /// <summary>
        /// サムネイルのファイル名（フルパスから一意に決まる）
        /// </summary>
        public static string CreateThumbFileName(string path)
        {
            // A null or empty path yields an empty name.
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string folder = Path.GetFileName(Path.GetDirectoryName(path));
            string name = Path.GetFileNameWithoutExtension(path);
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(path));
                // Only the first 4 hash bytes are kept, as 8 hex digits, so files with the same
                // folder and file name on different drives usually get distinct names; for
                // example, a path ending in Front\240101120000.MP4 gives Front_240101120000_ plus
                // eight hex digits plus .png.
                string hashText = BitConverter.ToString(hash, 0, 4).Replace("-", string.Empty);
                return folder + "_" + name + "_" + hashText + ".png";
            }
        }

        #endregion

        #region 一覧の表示

        /// <summary>
        /// 一覧表示用の ListView を作成
        /// </summary>
        private ListView CreateListView(PLAY_TARGET target)
        {
            ListView listView = new ListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            // Headers are hidden, so the two columns are set only through their widths.
            listView.HeaderStyle = ColumnHeaderStyle.None;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.HideSelection = false;
            listView.BorderStyle = BorderStyle.None;
            listView.BackColor = listBackColor;
            listView.ForeColor = listForeColor;
            listView.SmallImageList = rowImages;
            // With OwnerDraw, ListView_DrawSubItem paints every cell, while headers use the
            // default drawing.
            listView.OwnerDraw = true;
            // Column 0 holds the thumbnail and date, and column 1 holds the name; FillList and
            // ListView_SizeChanged set their real widths.
            listView.Columns.Add(string.Empty, 200);
            listView.Columns.Add(string.Empty, 200);
            listView.Tag = target;
            listView.DrawColumnHeader += (s, e) => e.DrawDefault = true;
            listView.DrawSubItem += ListView_DrawSubItem;
            listView.MouseClick += ListView_MouseClick;
            listView.KeyDown += ListView_KeyDown;
            listView.SizeChanged += ListView_SizeChanged;
            return listView;
        }

        /// <summary>
        /// ListView を載せたタブページを作成
        /// </summary>
        private TabPage CreateTabPage(ListView listView)
        {
            TabPage page = new TabPage();
            page.BackColor = listBackColor;
            page.ForeColor = listForeColor;
            page.Padding = new Padding(0);
            page.Controls.Add(listView);
            return page;
        }

        /// <summary>
        /// タブに件数を表示
        /// </summary>
        private void SetTabTitles()
        {
            // Gives titles such as "Video (12)"; the counts come from the rows, so each Load call
            // refreshes them after FillList.
            tabPageVideos.Text = string.Format("Video ({0})", listViewVideos.Items.Count);
            tabPagePictures.Text = string.Format("Picture ({0})", listViewPictures.Items.Count);
            tabPageEvents.Text = string.Format("Event ({0})", listViewEvents.Items.Count);
        }

        /// <summary>
        /// 一覧を作り直す（行：{ファイルパス, 日時, 名前}）
        /// </summary>
        private void FillList(ListView listView, IEnumerable<string[]> rows)
        {
            // BeginUpdate and EndUpdate stop the list from repainting for every added row.
            listView.BeginUpdate();
            listView.Items.Clear();
            foreach (string[] row in rows)
            {
                // The date becomes the item text for column 0, the path becomes the item Name used
                // as the thumbnail key, and the name fills column 1.
                ListViewItem item = new ListViewItem(row[1]);
                item.Name = row[0];
                item.SubItems.Add(row[2]);
                listView.Items.Add(item);
                RequestThumb(row[0]);
            }
            // 日時の列幅を文字列に合わせる
            int dateWidth = 100;
            // The date column grows to the widest date text, starting from 100 pixels.
            foreach (ListViewItem item in listView.Items)
            {
                dateWidth = Math.Max(dateWidth, TextRenderer.MeasureText(item.Text, listView.Font).Width);
            }
            // For a widest date of 120 pixels, column 0 becomes 80 + 120 + 16 = 216.
            listView.Columns[0].Width = rowImageSize.Width + dateWidth + 16;
            listView.EndUpdate();
            // Called directly so the name column follows the new column 0 width without waiting
            // for a resize.
            ListView_SizeChanged(listView, EventArgs.Empty);
        }

        /// <summary>
        /// 行の描画（サムネイル・日時・名前）
        /// </summary>
        private void ListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // The whole cell is filled first, in the selection colour for a selected row.
            using (SolidBrush brush = new SolidBrush(e.Item.Selected ? listSelectColor : listBackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            Rectangle textRect = e.Bounds;
            if (e.ColumnIndex == 0)
            {
                // The thumbnail sits 2 pixels from the left and is centred vertically; in a
                // 49-pixel row its top is 2 pixels down.
                Rectangle imageRect = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + (e.Bounds.Height - rowImageSize.Height) / 2, rowImageSize.Width, rowImageSize.Height);
                Bitmap thumb;
                // Until SetThumb stores a bitmap for this path, a blank box is drawn in its place.
                if (thumbs.TryGetValue(e.Item.Name, out thumb))
                {
                    e.Graphics.DrawImage(thumb, imageRect);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(blankColor))
                    {
                        e.Graphics.FillRectangle(brush, imageRect);
                    }
                }
                // In column 0 the date text starts 8 pixels right of the thumbnail.
                textRect = Rectangle.FromLTRB(imageRect.Right + 8, e.Bounds.Top, e.Bounds.Right, e.Bounds.Bottom);
            }
            // 文字列（イベントは2行）を縦方向の中央に描く
            Font font = e.Item.ListView.Font;
            // The text height is capped at the cell height and centred; a 15-pixel line in a
            // 49-pixel row starts 17 pixels down.
            int textHeight = Math.Min(textRect.Height, TextRenderer.MeasureText(e.SubItem.Text, font).Height);
            textRect = new Rectangle(textRect.Left, textRect.Top + (textRect.Height - textHeight) / 2, textRect.Width, textHeight);
            TextRenderer.DrawText(e.Graphics, e.SubItem.Text, font, textRect, listForeColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// 行を選択して表示位置までスクロールする
        /// </summary>
        private void SelectRow(ListView listView, int index)
        {
            // Also rejects the -1 that IndexOf returns for an unknown path.
            if (index < 0 || index >= listView.Items.Count)
            {
                return;
            }
            ListViewItem item = listView.Items[index];
            item.Selected = true;
            item.Focused = true;
            listView.EnsureVisible(index);
        }

        /// <summary>
        /// 項目のクリックで再生・表示
        /// </summary>
        private void ListView_MouseClick(object sender, MouseEventArgs e)
        {
            ListView listView = (ListView)sender;
            // GetItemAt returns null for a click below the last row, and then nothing happens.
            ListViewItem item = listView.GetItemAt(e.X, e.Y);
            if (e.Button == MouseButtons.Left && item != null)
            {
                PlayItem(item.Index, (PLAY_TARGET)listView.Tag);
            }
        }

        /// <summary>
        /// Enter キーで選択中の項目を再生・表示
        /// </summary>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            ListView listView = (ListView)sender;
            if (e.KeyCode == Keys.Enter && listView.SelectedIndices.Count > 0)
            {
                // MultiSelect is off, so there is at most one selected index.
                PlayItem(listView.SelectedIndices[0], (PLAY_TARGET)listView.Tag);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 名前の列を一覧の幅に合わせる
        /// </summary>
        private void ListView_SizeChanged(object sender, EventArgs e)
        {
            ListView listView = (ListView)sender;
            // The name column takes the remaining width, less a vertical scroll bar, and is never
            // narrower than 100; a 500-pixel client with a 216-pixel column 0 and a 17-pixel
            // scroll bar gives 267.
            int width = listView.ClientSize.Width - listView.Columns[0].Width - SystemInformation.VerticalScrollBarWidth;
            listView.Columns[1].Width = Math.Max(100, width);
        }

        /// <summary>
        /// 日時の表示文字列
        /// </summary>
        private static string FormatDate(DateTime date)
        {
            // DCFInfo uses this date when a file name is not a date, so such files show the
            // no-time-info text.
            if (date == StringParse.ToDateTime("1900/1/1 0:0:0"))
            {
                return Resources.STRING_NO_TIME_INFO;
            }
            // Uses the main window's format string and the current UI culture.
            return date.ToString(MainForm.Instance.DTFmt, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// フォルダ名を含んだファイル名
        /// </summary>
        private static string FolderFileName(string path)
        {
            // For D:\DCIM\Front\240101120000.MP4 this gives Front/240101120000.MP4.
            return Path.GetFileName(Path.GetDirectoryName(path)) + "/" + Path.GetFileName(path);
        }

        #endregion

        #region 静止画の表示

        /// <summary>
        /// 静止画をピクチャーウィンドウに表示（映像は停止）
        /// </summary>
        private void ShowPicture(int index)
        {
            PictureWindow picWindow = MainForm.Instance.PicWindow;
            // Without a picture window nothing happens, and the player keeps running.
            if (picWindow == null)
            {
                return;
            }
            player.Stop();
            tabControl.SelectedTab = tabPagePictures;
            SelectRow(listViewPictures, index);

            string front = picturePaths[index];
            string rear;
            // A picture with no rear entry is loaded with a null rear path.
            if (!rearPictures.TryGetValue(front, out rear))
            {
                rear = null;
            }
            picWindow.LoadImage(front, rear);
            // Copies the player's front/rear layout so the still uses the same arrangement; any
            // other layout maps to FRONT.
            switch (player.PlayerScreen)
            {
                case VIDEOP.PLAYERSCREEN.REAR:
                    picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.REAR;
                    break;
                case VIDEOP.PLAYERSCREEN.FRONT_REAR:
                    picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT_REAR;
                    break;
                case VIDEOP.PLAYERSCREEN.REAR_FRONT:
                    picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.REAR_FRONT;
                    break;
                default:
                    picWindow.PlayerScreen = PictureWindow.PLAYERSCREEN.FRONT;
                    break;
            }
            // Flip, zoom and centre are copied so the still is framed like the video.
            picWindow.Flip = player.Flip;
            picWindow.TrimImage(player.Multi, player.CenterRateX, player.CenterRateY);
            // The draw position is set only after the image, layout, flip and trim, and then the
            // picture box is attached.
            picWindow.SetDrawPosition();
            MainForm.Instance.AttachPictureboxToWindow(true);
        }

        /// <summary>
        /// ピクチャーウィンドウを隠す
        /// </summary>
        private void HidePictureWindow()
        {
            // Both are checked because this can run before the main window or its picture window
            // exist.
            if (MainForm.Instance != null && MainForm.Instance.PicWindow != null)
            {
                MainForm.Instance.PicWindow.Visible = false;
            }
        }

        #endregion

        #region サムネイル

        /// <summary>
        /// サムネイルが未読み込みならバックグラウンドでの作成・読み込みを依頼する
        /// </summary>
        private void RequestThumb(string path)
        {
            // Skips a path that already has a thumbnail or is already queued; HashSet.Add returns
            // false for a duplicate.
            if (!thumbs.ContainsKey(path) && queuedPaths.Add(path))
            {
                thumbQueue.Add(path);
            }
        }

        /// <summary>
        /// サムネイル作成スレッド：作成（または保存済みの読み込み）して一覧に反映する
        /// </summary>
        private void ThumbWorker()
        {
            // GetConsumingEnumerable blocks until a path arrives and ends only after
            // CompleteAdding once the queue is empty.
            foreach (string path in thumbQueue.GetConsumingEnumerable())
            {
                Bitmap bmp = null;
                try
                {
                    // Thumbnails are cached in a thumbs folder under the application files path;
                    // CreateDirectory does nothing if it already exists.
                    string folder = Path.Combine(MainForm.Instance.AppFilesPath, "thumbs");
                    Directory.CreateDirectory(folder);
                    string thumbPath = Path.Combine(folder, CreateThumbFileName(path));
                    // An existing PNG is reused, so each path's thumbnail is created only once
                    // while the cache file remains.
                    if (!File.Exists(thumbPath))
                    {
                        CreateThumb(path, thumbPath);
                    }
                    // Checked again because CreateThumb can return without writing a file, for
                    // example when the helper is missing.
                    if (File.Exists(thumbPath))
                    {
                        // FitThumb draws into a new bitmap, so the result no longer needs the
                        // stream, which closes at the end of these using blocks.
                        using (FileStream stream = new FileStream(thumbPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (Image image = Image.FromStream(stream))
                        {
                            bmp = FitThumb(image);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the path is skipped; it stays in queuedPaths and
                    // is not requested again until LoadFiles clears that set.
                    MainForm.Log?.Write("サムネイル作成エラー {0} : {1}", path, ex.Message);
                }
                if (bmp == null)
                {
                    continue;
                }
                try
                {
                    // SetThumb runs on the UI thread, where the thumbs dictionary and the lists
                    // are used.
                    BeginInvoke(new Action(() => SetThumb(path, bmp)));
                }
                catch (Exception)
                {
                    // BeginInvoke throws when the window has no handle, for example after
                    // disposal, and the unused bitmap is disposed here.
                    bmp.Dispose();
                }
            }
        }

        /// <summary>
        /// サムネイル画像ファイルを作成する（静止画は縮小、動画はフレーム取得ツールで1秒目を取得）
        /// </summary>
        private static void CreateThumb(string path, string thumbPath)
        {
            // JPG files, in any letter case, are scaled in this process; every other file goes to
            // the helper program.
            if (string.Equals(Path.GetExtension(path), ".JPG", StringComparison.OrdinalIgnoreCase))
            {
                using (Image image = Image.FromFile(path))
                {
                    int w = ThumbWidth;
                    // Keeps the aspect ratio at a width of 160: 1920 by 1080 gives 90; Math.Max
                    // avoids division by zero and a zero height.
                    int h = Math.Max(1, image.Height * ThumbWidth / Math.Max(1, image.Width));
                    using (Bitmap thumb = new Bitmap(w, h))
                    {
                        using (Graphics g = Graphics.FromImage(thumb))
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.DrawImage(image, new Rectangle(0, 0, w, h));
                        }
                        thumb.Save(thumbPath, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                return;
            }

            // The helper must sit next to the executable; if it is absent, no file is written and
            // the worker skips the path.
            string helper = Path.Combine(Application.StartupPath, "ThumCreate.exe");
            if (!File.Exists(helper))
            {
                return;
            }
            // Passes the quoted source path, 1, and the quoted output path.
            ProcessStartInfo info = new ProcessStartInfo(helper, "\"" + path + "\" 1 \"" + thumbPath + "\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                // Waits at most 30 seconds and then kills the helper.
                if (!process.WaitForExit(30000))
                {
                    process.Kill();
                }
            }
        }

        /// <summary>
        /// 一覧に表示する大きさのサムネイル（縦横比を保ち、余白は空白色）
        /// </summary>
        private Bitmap FitThumb(Image image)
        {
            Bitmap bmp = new Bitmap(rowImageSize.Width, rowImageSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(blankColor);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // The smaller ratio fits the whole image: 160 by 120 gives min(0.5, 0.375), so 60
                // by 45, centred with 10 pixels on each side.
                double scale = Math.Min((double)bmp.Width / image.Width, (double)bmp.Height / image.Height);
                int w = (int)(image.Width * scale);
                int h = (int)(image.Height * scale);
                g.DrawImage(image, new Rectangle((bmp.Width - w) / 2, (bmp.Height - h) / 2, w, h));
            }
            return bmp;
        }

        /// <summary>
        /// 作成したサムネイルを一覧に反映（UI スレッド）
        /// </summary>
        private void SetThumb(string path, Bitmap bmp)
        {
            // The path leaves the pending set; an older bitmap for the same path is disposed
            // before it is replaced.
            queuedPaths.Remove(path);
            Bitmap old;
            if (thumbs.TryGetValue(path, out old))
            {
                old.Dispose();
            }
            thumbs[path] = bmp;
            // All three lists are repainted because the same path can appear in more than one of
            // them.
            listViewVideos.Invalidate();
            listViewPictures.Invalidate();
            listViewEvents.Invalidate();
        }

        /// <summary>
        /// 破棄：サムネイル作成スレッドを終了させる
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // CompleteAdding lets the worker finish the queued paths and leave its loop; any
                // bitmap it hands back after disposal is disposed in its catch.
                thumbQueue.CompleteAdding();
                foreach (Bitmap thumb in thumbs.Values)
                {
                    thumb.Dispose();
                }
                thumbs.Clear();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
