/*
 * Builds a temporary card folder for the tests. Videos come from ffmpeg's test pattern, stills are
 * solid-colour JPEGs, and each info file is made from the same formulas so the tests can predict
 * every reading. Each run of Create makes a new folder under the temp path, and Video can also be
 * called alone to build a custom folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace MPlayer_FormVer.Tests
{
    /// <summary>
    /// A recorder's card folder made for a test: videos drawn by ffmpeg, info files with a known run, pictures.
    /// The run of every info file: speed rising 0 -> 60 km/h over 10 s, a 0.8 G braking spike at second 5,
    /// heading 87.5 degrees, moving east from 35.677730 N 139.754813 E.
    /// </summary>
    public static class TestCard
    {
        /// <summary>
        /// Ten records a second over the 10 s of a default video.
        /// </summary>
        public const int Records = 100;

        /// <summary>NORMAL x2 (the second without info file), EVENT x1, a rear twin of the first, two pictures (one rear twin).</summary>
        public static string Create()
        {
            // A new folder for each call, so tests that change files do not affect each other.
            string root = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
            Video(root, "NORMAL", "261218101500", true);
            Video(root, "NORMAL", "261218101510", false);
            Video(root, "EVENT", "261218101520", true);
            // Same name as the first NORMAL video, so the two are paired as front and rear.
            Video(root, Path.Combine("REAR", "NORMAL"), "261218101500", false);
            Picture(root, "PICTURE", "261218101600", Color.Red);
            Picture(root, Path.Combine("REAR", "PICTURE"), "261218101600", Color.Blue);
            Picture(root, "PICTURE", "261218101610", Color.Green);
            return root;
        }

        public static string Video(string root, string folder, string name, bool withInfo, int seconds = 10)
        {
            string dir = Path.Combine(root, folder);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name + ".MP4");
            // Overwrites any existing file and prints only errors. The test pattern is 160x120 at
            // 5 frames a second, lasting the given number of seconds.
            Run("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=160x120:rate=5 -pix_fmt yuv420p \"" + path + "\"");
            if (withInfo)
            {
                // The info file has the video's name with the .NMEA extension.
                File.WriteAllText(Path.ChangeExtension(path, ".NMEA"), InfoText(name));
            }
            return path;
        }

        public static void Picture(string root, string folder, string name, Color color)
        {
            string dir = Path.Combine(root, folder);
            Directory.CreateDirectory(dir);
            using (var bmp = new Bitmap(320, 180))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
                bmp.Save(Path.Combine(dir, name + ".JPG"), ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// Linear from 0 at record 0 to 60 at record 99; for example record 50 gives 30.30 km/h.
        /// </summary>
        public static double SpeedKmh(int record) { return 60d * record / (Records - 1); }
        /// <summary>
        /// Records 50 to 52 (5.0 to 5.2 s) hold the -0.8 G spike; all others read 0.02.
        /// </summary>
        public static double GX(int record) { return record >= 50 && record < 53 ? -0.8 : 0.02; }
        public static double Lat(int record) { return 35.67773; }
        public static double Lon(int record) { return 139.754813 + record * 0.00001; }

        /// <summary>The info file of a video: ten $GPRMC/$GSENSOR line pairs a second.</summary>
        public static string InfoText(string name)
        {
            var ic = CultureInfo.InvariantCulture;
            // The start time is read from the file name, with the two-digit year.
            DateTime start = DateTime.ParseExact(name, "yyMMddHHmmss", ic);
            var sb = new StringBuilder();
            for (int i = 0; i < Records; i++)
            {
                DateTime t = start.AddMilliseconds(i * 100);
                double lon = Lon(i), lat = Lat(i);
                // NMEA degrees and minutes: 139.754813 becomes 13900 + 0.754813 * 60 = 13945.2888.
                // The latitude 35.67773 becomes 3540.6638.
                string lonNmea = ((int)lon * 100 + (lon - (int)lon) * 60).ToString("00000.0000", ic);
                string latNmea = ((int)lat * 100 + (lat - (int)lat) * 60).ToString("0000.0000", ic);
                // The speed is written in knots (km/h divided by 1.852), with course 87.5 and a
                // fixed *00 checksum field.
                sb.Append("$GPRMC," + t.ToString("HHmmss.ff", ic) + ",A," + latNmea + ",N," + lonNmea + ",E,"
                    + (SpeedKmh(i) / 1.852).ToString("0.000", ic) + ",87.5," + t.ToString("ddMMyy", ic) + ",,,A*00\n");
                // Only X varies; Y and Z are fixed at -0.03 and +0.98.
                sb.Append("$GSENSOR," + GX(i).ToString("+0.00;-0.00", ic) + ",-0.03,+0.98*00\n");
            }
            return sb.ToString();
        }

        public static void Run(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                // A failed tool run throws, so a missing or failing ffmpeg stops card creation at
                // once.
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(file + " failed: " + args);
                }
            }
        }
    }
}
