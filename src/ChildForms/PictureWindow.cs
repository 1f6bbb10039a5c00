/*
 * Shows a front image and an optional rear still image, with one as the main picture fitted to the
 * window and, in the combined modes, the other as an inset at its lower right. LoadImage decodes
 * in-memory copies of the files. Every change to the layout state (mode, zoom, zoom center, flip,
 * full screen), and every resize, calls SetDrawPosition, which picks the main and sub images,
 * computes the zoomed source rectangle and the destination rectangles, and invalidates. OnPaint
 * only draws with those cached rectangles, mirroring horizontally when Flip is set. Double-click
 * and Escape close the full-screen window, and a double-click otherwise hands the shown path to
 * MainForm.
 */
#region Includes

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

#endregion

namespace MPlayer_FormVer.ChildForms
{
    /// <summary>
    /// 静止画（前方・後方）を表示するウィンドウ
    /// 映像パネルの上に重ねて表示するほか、全画面表示にも使う
    /// </summary>
    public class PictureWindow : Form
    {
        #region 列挙型

        /// <summary>
        /// 画面の表示方法
        /// </summary>
        public enum PLAYERSCREEN
        {
            /// <summary>前方のみ</summary>
            FRONT,
            /// <summary>後方のみ</summary>
            REAR,
            /// <summary>前方を大きく、後方を小画面で</summary>
            FRONT_REAR,
            /// <summary>後方を大きく、前方を小画面で</summary>
            REAR_FRONT
        }

        #endregion

        #region プライベートフィールド

        /// <summary>
        /// Owned decoded copies, disposed by DisposeImages before each reload and when the form is
        /// disposed.
        /// </summary>
        private Bitmap frontImage;
        private Bitmap rearImage;
        /// <summary>
        /// The paths are kept so a double-click can tell MainForm which file is in the main area.
        /// </summary>
        private string frontPath;
        private string rearPath;
        private PLAYERSCREEN playerScreen;
        /// <summary>
        /// Zoom factor, kept within 1 to 5 by both Multi and TrimImage.
        /// </summary>
        private int multi;
        /// <summary>
        /// The zoom center is a fraction of the image size and is not clamped; SetDrawPosition
        /// clamps the resulting source rectangle instead.
        /// </summary>
        private double centerRateX;
        private double centerRateY;
        private bool flip;
        private bool fullScreen;

        // 描画位置（SetDrawPosition で計算）
        private Bitmap mainImage;
        /// <summary>
        /// Like mainImage, this only refers to frontImage or rearImage and is never disposed on its
        /// own.
        /// </summary>
        private Bitmap subImage;
        /// <summary>
        /// The source rectangle is in image pixels; both destination rectangles are in client
        /// coordinates.
        /// </summary>
        private RectangleF mainSrcRect;
        private Rectangle mainDestRect;
        private Rectangle subDestRect;

        // 全画面表示前の状態
        private FormBorderStyle previousBorderStyle;
        /// <summary>
        /// Saved when entering full screen and restored when leaving it.
        /// </summary>
        private Rectangle previousBounds;
        private bool previousTopMost;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PictureWindow()
        {
            // Starts showing the front image only, with no zoom, centered.
            playerScreen = PLAYERSCREEN.FRONT;
            multi = 1;
            centerRateX = 0.5;
            centerRateY = 0.5;

            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.Black;
            DoubleBuffered = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // KeyPreview lets OnKeyDown see Escape at the form level.
            KeyPreview = true;
            Text = string.Empty;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 画面の表示方法
        /// </summary>
        public PLAYERSCREEN PlayerScreen
        {
            get { return playerScreen; }
            set
            {
                playerScreen = value;
                SetDrawPosition();
            }
        }

        /// <summary>
        /// 拡大率（1～5）
        /// </summary>
        public int Multi
        {
            get { return multi; }
            set
            {
                // Out-of-range values are clamped, so 0 becomes 1 and 8 becomes 5.
                multi = Math.Max(1, Math.Min(5, value));
                SetDrawPosition();
            }
        }

        /// <summary>
        /// 拡大表示する部分の中心（横方向 0.0～1.0）
        /// </summary>
        public double CenterRateX
        {
            get { return centerRateX; }
            set
            {
                centerRateX = value;
                SetDrawPosition();
            }
        }

        /// <summary>
        /// 拡大表示する部分の中心（縦方向 0.0～1.0）
        /// </summary>
        public double CenterRateY
        {
            get { return centerRateY; }
            set
            {
                centerRateY = value;
                SetDrawPosition();
            }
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
            get { return fullScreen; }
            set
            {
                // Ignoring a repeated value keeps the saved bounds from being overwritten with the
                // full-screen bounds.
                if (value == fullScreen)
                {
                    return;
                }
                if (value)
                {
                    previousBorderStyle = FormBorderStyle;
                    previousBounds = Bounds;
                    previousTopMost = TopMost;
                    FormBorderStyle = FormBorderStyle.None;
                    TopMost = true;
                    // Covers the screen that the window is mostly on.
                    Bounds = Screen.FromControl(this).Bounds;
                }
                else
                {
                    FormBorderStyle = previousBorderStyle;
                    TopMost = previousTopMost;
                    Bounds = previousBounds;
                }
                // The Bounds change above already triggers a recompute through OnSizeChanged; this
                // call recomputes once more with the new state.
                fullScreen = value;
                SetDrawPosition();
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 画像を読み込む（ファイルはロックしない）
        /// </summary>
        /// <param name="front">前方画像のパス</param>
        /// <param name="rear">後方画像のパス（無い場合は null）</param>
        public void LoadImage(string front, string rear)
        {
            // The old bitmaps are disposed first; a missing or unreadable path leaves that image
            // null.
            DisposeImages();
            frontPath = front;
            rearPath = rear;
            frontImage = LoadCopy(front);
            rearImage = LoadCopy(rear);
            SetDrawPosition();
        }

        /// <summary>
        /// 拡大率と拡大表示する部分の中心を設定する
        /// </summary>
        public void TrimImage(int multi, double centerX, double centerY)
        {
            // Sets all three fields directly and recomputes once, instead of recomputing three
            // times through the properties.
            this.multi = Math.Max(1, Math.Min(5, multi));
            centerRateX = centerX;
            centerRateY = centerY;
            SetDrawPosition();
        }

        /// <summary>
        /// 現在の表示方法・拡大率で描画位置を計算し、再描画する
        /// </summary>
        public void SetDrawPosition()
        {
            // The rear image is main when the mode prefers rear and a rear image exists; otherwise
            // the front image is main, falling back to rear when there is no front. So with only a
            // rear image loaded, every mode shows it as main.
            bool rearBig = playerScreen == PLAYERSCREEN.REAR || playerScreen == PLAYERSCREEN.REAR_FRONT;
            mainImage = (rearBig && rearImage != null) ? rearImage : (frontImage ?? rearImage);
            subImage = null;
            if (playerScreen == PLAYERSCREEN.FRONT_REAR || playerScreen == PLAYERSCREEN.REAR_FRONT)
            {
                // The sub image is whichever one is not main, so with only one image loaded it
                // stays null and no inset is drawn.
                subImage = mainImage == frontImage ? rearImage : frontImage;
            }

            if (mainImage != null)
            {
                // 拡大表示する部分（表示上の中心、画像内に収める）
                float w = mainImage.Width / (float)multi;
                // The source window is 1/multi of the image in each direction, so zoom 2 shows a
                // quarter of its area.
                float h = mainImage.Height / (float)multi;
                // When flipped, the center is mirrored because the drawn picture is mirrored, so
                // the same point stays centered on screen.
                double centerX = flip ? 1.0 - centerRateX : centerRateX;
                // For example, with a 1920-pixel-wide image, multi 2 and centerRateX 0.9, w is 960
                // and the wanted left edge 1728 - 480 = 1248 is clamped to 1920 - 960 = 960, which
                // keeps the window inside the image.
                float x = Math.Max(0f, Math.Min(mainImage.Width - w, (float)(centerX * mainImage.Width) - w / 2f));
                float y = Math.Max(0f, Math.Min(mainImage.Height - h, (float)(centerRateY * mainImage.Height) - h / 2f));
                mainSrcRect = new RectangleF(x, y, w, h);
                // The fit uses the full image size; the zoomed window has the same aspect ratio,
                // so zooming only enlarges content inside the same frame.
                mainDestRect = FitRect(mainImage.Size, ClientRectangle);
            }
            if (subImage != null)
            {
                // 小画面：幅 1/4 で右下に表示
                int sw = mainDestRect.Width / 4;
                // The inset is a quarter of the main frame's width, keeps the sub image's aspect
                // ratio, and sits 4 px in from the frame's lower right; a 1600-wide frame and a
                // 1280x720 sub image give 400x225. Math.Max avoids dividing by a zero width.
                int sh = sw * subImage.Height / Math.Max(1, subImage.Width);
                subDestRect = new Rectangle(mainDestRect.Right - sw - 4, mainDestRect.Bottom - sh - 4, sw, sh);
            }
            Invalidate();
        }

        #endregion

        #region イベント

        /// <summary>
        /// 画像の描画
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            // With nothing loaded, the window stays black.
            if (mainImage == null)
            {
                return;
            }
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            DrawPicture(g, mainImage, mainDestRect, mainSrcRect);
            // An inset with zero size, as in a very small window, is skipped.
            if (subImage != null && subDestRect.Width > 0 && subDestRect.Height > 0)
            {
                DrawPicture(g, subImage, subDestRect, new RectangleF(0, 0, subImage.Width, subImage.Height));
                // A white outline separates the inset from the main picture.
                g.DrawRectangle(Pens.White, subDestRect);
            }
        }

        /// <summary>
        /// サイズ変更時に描画位置を再計算
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetDrawPosition();
        }

        /// <summary>
        /// ダブルクリック：全画面なら閉じる、そうでなければ全画面で表示
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (fullScreen)
            {
                Close();
                return;
            }
            // The rear path is chosen only when the main area is showing the rear bitmap.
            string path = (mainImage != null && mainImage == rearImage) ? rearPath : frontPath;
            if (MainForm.Instance != null)
            {
                MainForm.Instance.DetachPictureboxFromWindow(path);
            }
        }

        /// <summary>
        /// Esc キーで全画面表示を閉じる
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && fullScreen)
            {
                e.Handled = true;
                Close();
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeImages();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 画像ファイルのコピーを読み込む（失敗時は null）
        /// </summary>
        private static Bitmap LoadCopy(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                // FileShare.ReadWrite allows opening a file that another process is writing.
                // Copying into a new Bitmap lets the stream close, because an Image read from a
                // stream needs that stream to stay open.
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (Image image = Image.FromStream(stream))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception ex)
            {
                // The logger may be null here, in which case the failure is not logged.
                MainForm.Log?.Write("画像の読み込みに失敗 {0} : {1}", path, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 縦横比を保って枠内に収まる中央の矩形
        /// </summary>
        private static Rectangle FitRect(Size image, Rectangle bounds)
        {
            if (image.Width <= 0 || image.Height <= 0)
            {
                return Rectangle.Empty;
            }
            // The smaller of the two ratios is used; a 1920x1080 image in an 800x600 area gives a
            // scale of about 0.4167, an 800x450 rectangle placed 75 px from the top.
            double scale = Math.Min((double)bounds.Width / image.Width, (double)bounds.Height / image.Height);
            int w = (int)(image.Width * scale);
            int h = (int)(image.Height * scale);
            return new Rectangle(bounds.X + (bounds.Width - w) / 2, bounds.Y + (bounds.Height - h) / 2, w, h);
        }

        /// <summary>
        /// 画像の一部を描画（Flip 時は左右反転）
        /// </summary>
        private void DrawPicture(Graphics g, Image image, Rectangle dest, RectangleF src)
        {
            // DrawImage maps the source onto three points: upper-left, upper-right and lower-left.
            // Swapping left and right mirrors the picture horizontally within the same rectangle.
            PointF[] points = flip
                ? new PointF[] { new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Top), new PointF(dest.Right, dest.Bottom) }
                : new PointF[] { new PointF(dest.Left, dest.Top), new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Bottom) };
            g.DrawImage(image, points, src, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 読み込んだ画像を破棄
        /// </summary>
        private void DisposeImages()
        {
            // The main and sub references are cleared before disposing because they point at the
            // same bitmaps; a paint with no main image just clears the window.
            mainImage = subImage = null;
            frontImage?.Dispose();
            rearImage?.Dispose();
            frontImage = rearImage = null;
        }

        #endregion
    }
}
