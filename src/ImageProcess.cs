/*
 * Image helpers for the main form: rotating and stacking bitmaps for the speed gauge, drawing a
 * G-scope dial, turning an image into base64 text and saving images to disk. RotateBmp, OverlayBmp
 * and GetScopeImage each draw into a new 32bpp ARGB bitmap and never change their inputs, so the
 * caller owns the returned bitmap and must dispose it. JPEG saving takes two passes. The encoder
 * first writes to memory at the requested quality. InsertExif then rebuilds the byte stream so the
 * APP1 segment from Exif.CreateApp1Segment comes right after SOI, and any EXIF the encoder wrote
 * is dropped.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using MPlayer_FormVer.DataClass;
using MPlayer_FormVer.Model;

namespace MPlayer_FormVer
{
    /// <summary>
    /// 画像の加工・保存
    /// </summary>
    public static class ImageProcess
    {
        #region public methods

        /// <summary>
        /// 画像を中心で回転する（大きさは同じ、背景は透明）
        /// </summary>
        /// <param name="bmp">元の画像</param>
        /// <param name="angle">角度（度、時計回り）</param>
        public static Bitmap RotateBmp(Bitmap bmp, float angle)
        {
            // The result has the same size as the source, so corners that turn outside the frame
            // are cut off, and areas the turned image no longer covers stay transparent.
            Bitmap rotated = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(rotated))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // The origin moves to the centre, the graphics rotate, then the origin moves back,
                // so the image turns about its centre instead of its top-left corner; the three
                // transforms only work in this order.
                g.TranslateTransform(bmp.Width / 2f, bmp.Height / 2f);
                g.RotateTransform(angle);
                g.TranslateTransform(-bmp.Width / 2f, -bmp.Height / 2f);
                g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
            }
            return rotated;
        }

        /// <summary>
        /// 元の画像の複製に画像を重ねる（重ねる画像は中心を合わせる）
        /// </summary>
        public static Bitmap OverlayBmp(Bitmap baseBmp, Bitmap[] overlays)
        {
            // The base is drawn first, then each non-null overlay in array order, so later
            // overlays cover earlier ones.
            Bitmap result = new Bitmap(baseBmp.Width, baseBmp.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(baseBmp, new Rectangle(0, 0, baseBmp.Width, baseBmp.Height));
                foreach (Bitmap overlay in overlays.Where(o => o != null))
                {
                    // Centring uses integer division: a 200-wide base and a 51-wide overlay give x
                    // = 74. An overlay larger than the base gets a negative offset and is clipped
                    // at the edges.
                    g.DrawImage(overlay, new Rectangle((baseBmp.Width - overlay.Width) / 2, (baseBmp.Height - overlay.Height) / 2, overlay.Width, overlay.Height));
                }
            }
            return result;
        }

        /// <summary>
        /// Gスコープの画像を作る
        /// </summary>
        /// <param name="datas">グラフ用データ</param>
        /// <param name="index">表示するレコード（範囲外なら目盛りのみ）</param>
        /// <param name="maxValue">外側の円の G</param>
        /// <param name="size">画像の大きさ</param>
        public static Bitmap GetScopeImage(ChartData[] datas, int index, double maxValue, Size size)
        {
            // Width and height are raised to at least 1, since a Bitmap cannot be created with a
            // zero size.
            Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen gridPen = new Pen(Color.FromArgb(96, 96, 96), 1f))
            using (Font font = new Font("Arial", 8f, FontStyle.Regular))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.FromArgb(32, 32, 32));

                float cx = bmp.Width / 2f;
                float cy = bmp.Height / 2f;
                // The radius leaves a 4-pixel margin inside the shorter side: a 200x150 image
                // gives 75 - 4 = 71. Very small images are held at 1.
                float radius = Math.Max(1f, Math.Min(bmp.Width, bmp.Height) / 2f - 4f);

                // 目盛り：円（1/4 ごと）と十字
                for (int i = 1; i <= 4; i++)
                {
                    // Four rings are drawn at 25%, 50%, 75% and 100% of maxValue.
                    float r = radius * i / 4f;
                    g.DrawEllipse(gridPen, cx - r, cy - r, r * 2f, r * 2f);
                }
                g.DrawLine(gridPen, cx - radius, cy, cx + radius, cy);
                g.DrawLine(gridPen, cx, cy - radius, cx, cy + radius);

                // 外側の円の G
                string label = maxValue.ToString("0.0#", CultureInfo.InvariantCulture) + "G";
                // The label shows maxValue in invariant format, e.g. 2 gives "2.0G" and 1.25 gives
                // "1.25G". It is right-aligned in the top corner with a 2-pixel margin.
                SizeF labelSize = g.MeasureString(label, font);
                g.DrawString(label, font, Brushes.LightGray, bmp.Width - labelSize.Width - 2f, 2f);

                // その時点の X/Y の G（外側の円を超える場合は円の上に置く）
                if (datas != null && index >= 0 && index < datas.Length && maxValue > 0d)
                {
                    // Values are scaled so that maxValue lands on the outer ring. No dot is drawn
                    // when datas is null, index is out of range or maxValue is not positive, which
                    // also rules out dividing by zero.
                    double x = datas[index].XValue / maxValue;
                    double y = datas[index].YValue / maxValue;
                    double length = Math.Sqrt(x * x + y * y);
                    // Points beyond the outer ring are pulled back onto it along the same
                    // direction. With maxValue 2, X 3 and Y 4 scale to 1.5 and 2, the length is
                    // 2.5, and the point becomes 0.6 and 0.8.
                    if (length > 1d)
                    {
                        x /= length;
                        y /= length;
                    }
                    float px = cx + (float)(x * radius);
                    // Y is subtracted because screen coordinates grow downward, so a positive
                    // YValue plots above the centre.
                    float py = cy - (float)(y * radius);
                    // The dot radius is a twelfth of the dial radius, but never less than 3
                    // pixels.
                    float dot = Math.Max(3f, radius / 12f);
                    g.FillEllipse(Brushes.Red, px - dot, py - dot, dot * 2f, dot * 2f);
                }
            }
            return bmp;
        }

        /// <summary>
        /// 画像を base64 文字列にする
        /// </summary>
        /// <param name="img">画像</param>
        /// <param name="format">形式（null なら PNG）</param>
        public static string GetBase64FromImage(Image img, ImageFormat format)
        {
            // A null image yields an empty string instead of throwing.
            if (img == null)
            {
                return string.Empty;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // The image is encoded into memory so its bytes can be converted without touching
                // the file system.
                img.Save(stream, format ?? ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// 画像をファイルに保存する。JPEG は品質を指定し、Exif.AddTag で付けたタグを EXIF として書き込む
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="path">保存先</param>
        /// <param name="format">形式</param>
        /// <param name="quality">JPEG の品質（0～100）</param>
        /// <returns>保存できたか</returns>
        public static bool SaveFile(Image image, string path, ImageFormat format, int quality)
        {
            try
            {
                // Any format other than JPEG is written directly with GDI+ defaults and gets no
                // EXIF insertion.
                if (!format.Equals(ImageFormat.Jpeg))
                {
                    image.Save(path, format);
                    return true;
                }

                // First throws when no JPEG encoder is installed; like any other failure in this
                // block, that is logged and reported as false.
                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                using (EncoderParameters parameters = new EncoderParameters(1))
                using (MemoryStream stream = new MemoryStream())
                {
                    // Quality is passed as a long, the value type GDI+ expects for
                    // Encoder.Quality.
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    image.Save(stream, codec, parameters);
                    // The encoded JPEG stays in memory so InsertExif can splice in the APP1
                    // segment before anything reaches the file.
                    File.WriteAllBytes(path, InsertExif(stream.ToArray(), Exif.CreateApp1Segment(image)));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Log may be null, so the conditional call skips logging instead of throwing
                // inside the handler.
                MainForm.Log?.Write("画像の保存でエラー : {0}", ex);
                return false;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// JPEG の SOI の直後に APP1（EXIF）を入れる。エンコーダが書いた EXIF は除く
        /// </summary>
        private static byte[] InsertExif(byte[] jpeg, byte[] app1)
        {
            // The input is returned unchanged when there is no segment to insert or the data does
            // not begin with the SOI marker FF D8.
            if (app1 == null || jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
            {
                return jpeg;
            }
            using (MemoryStream output = new MemoryStream())
            {
                // Output order is the 2-byte SOI, then the new APP1, then the encoder's own
                // leading segments.
                output.Write(jpeg, 0, 2);
                output.Write(app1, 0, app1.Length);

                // SOI に続く APPn / COM を写す（EXIF の APP1 は除く）
                int pos = 2;
                // The loop walks only the run of APP0 to APP15 (FF E0 to FF EF) and COM (FF FE)
                // segments right after SOI. The first other marker, such as a quantisation table,
                // ends the loop, and everything from there on is copied unchanged.
                while (pos + 4 <= jpeg.Length && jpeg[pos] == 0xFF && ((jpeg[pos + 1] >= 0xE0 && jpeg[pos + 1] <= 0xEF) || jpeg[pos + 1] == 0xFE))
                {
                    // The big-endian length counts its own two bytes but not the marker, so a
                    // segment takes 2 + length bytes. An APP0 with length 16 at position 2 is
                    // copied as 18 bytes, and the walk resumes at 20.
                    int length = (jpeg[pos + 2] << 8) | jpeg[pos + 3];
                    // A segment counts as EXIF when it is APP1 and its payload starts with "Exif".
                    // Such segments are skipped, so the file ends up with only the inserted one.
                    bool isExif = jpeg[pos + 1] == 0xE1 && pos + 10 <= jpeg.Length
                        && jpeg[pos + 4] == 'E' && jpeg[pos + 5] == 'x' && jpeg[pos + 6] == 'i' && jpeg[pos + 7] == 'f';
                    if (!isExif)
                    {
                        // Math.Min stops the copy at the end of the array if a declared length
                        // runs past it.
                        output.Write(jpeg, pos, Math.Min(2 + length, jpeg.Length - pos));
                    }
                    pos += 2 + length;
                }
                if (pos < jpeg.Length)
                {
                    output.Write(jpeg, pos, jpeg.Length - pos);
                }
                return output.ToArray();
            }
        }

        #endregion
    }
}
