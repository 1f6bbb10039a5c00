// Stand-in for the frame-grab helper ThumCreate.exe that DsPlayer.VideoPlayer.GetPicture runs:
// ThumCreate "<video>" <seconds> "<output image>" writes the frame of the video at that position
// to the image with ffmpeg. Exit code 0 on success, 1 on failure.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ThumCreate
{
    /// <summary>
    /// Frame-grab helper
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            double seconds;
            if (args.Length < 3 || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Console.Error.WriteLine("usage: ThumCreate \"<video>\" <seconds> \"<output image>\"");
                return 1;
            }

            try
            {
                string arguments = "-v error -nostdin -y -ss " + seconds.ToString("0.###", CultureInfo.InvariantCulture)
                    + " -i \"" + args[0] + "\" -frames:v 1 \"" + args[2] + "\"";
                ProcessStartInfo info = new ProcessStartInfo("ffmpeg", arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process p = Process.Start(info))
                {
                    p.WaitForExit();
                    return p.ExitCode == 0 && File.Exists(args[2]) && new FileInfo(args[2]).Length > 0 ? 0 : 1;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
