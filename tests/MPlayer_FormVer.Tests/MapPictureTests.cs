/*
 * Checks the map and still-picture views against a generated card. The map test serves map
 * reference data from a local python3 HTTP server. It captures the map's script calls, which the
 * form writes to the console, and checks them against the card's known run. The picture test opens
 * a still and walks it through rear view, a quarter zoom and full screen, then returns to video.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DsPlayer;
using MPlayer_FormVer.ChildForms;
using TrackBarCustom;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class MapPictureTests
    {
        /// <summary>
        /// Built once and shared by both tests of the class; neither test changes the folder's
        /// files.
        /// </summary>
        private static readonly string Card = TestCard.Create();

        [Fact]
        public void MapShowsRoutesMarkersAndPositionAndAMarkerClickPlaysItsFile()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped at once
            // so the HTTP server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The reference data sits in a stubs/mapref folder four levels above the test
            // binaries.
            string mapref = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "mapref"));
            var console = new StringWriter();
            TextWriter original = Console.Out;
            using (Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + mapref + "\"") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    Ui.Run(form =>
                    {
                        // The form fetches its map reference file from the local server started
                        // above.
                        form.Settings.IndirectFileURL = "http://127.0.0.1:" + port + "/pcdrinfomapref.txt";
                        Assert.True(Ui.WaitFor(() => form.Player.PlayState == VideoPlayer.PLAYSTATE.PLAYING));
                        Ui.Click(form, "Button_Play_Click");
                        Ui.Pump(1000);
                        // Output is captured only from here on, so the counts below cover the map
                        // calls made after the map is shown.
                        Console.SetOut(console);
                        Ui.Click(form, "ButtonShowMap_Click");
                        Assert.True(Ui.Field<Panel>(form, "panelMap").Visible);
                        Assert.Equal((SecurityProtocolType)0, ServicePointManager.SecurityProtocol & SecurityProtocolType.Ssl3);
                        // 5000 ms is record 50 at ten records a second: Lon(50) = 139.754813 + 50
                        // * 0.00001 = 139.755313, the moveMap longitude checked at the end.
                        Ui.Field<FakeTrackBar>(form, "trackBarPlayPosition").Value = 5000;

                        var map = Ui.Field<MapWindow>(form, "mapWindow");
                        // The marker for file 1 should switch the player to the playlist's second
                        // entry.
                        map.OnFileMarkerClick("1");
                        Assert.True(Ui.WaitFor(() => form.Player.CurrentIndex == 1));
                        form.HideMapPanel();
                        Assert.False(Ui.Field<Panel>(form, "panelMap").Visible);
                    }, Card);
                }
                finally
                {
                    // Runs even after a failed assertion, so the console is restored and the
                    // server process does not outlive the test.
                    Console.SetOut(original);
                    server.Kill();
                }
            }
            // Two of the card's videos have info files, and both start at longitude 139.754813.
            // That gives two route layers and two file-start marks, with the event recording
            // supplying the single event mark.
            string[] calls = console.ToString().Split('\n');
            Assert.Equal(2, calls.Count(c => c.StartsWith("addLineLayers(")));
            Assert.StartsWith("addLineLayers(139.754813", calls.First(c => c.StartsWith("addLineLayers(")));
            Assert.Single(calls, c => c.StartsWith("addEventMark(139.754813"));
            Assert.Equal(2, calls.Count(c => c.StartsWith("addFileStartMark(139.754813")));
            Assert.Contains(calls, c => c.StartsWith("moveMap(139.755313"));
        }

        [Fact]
        public void PicturesShowFrontAndRearZoomedAndFullScreen()
        {
            Ui.Run(form =>
            {
                var playlist = Ui.Field<PlayListWindow>(form, "playlistWindow");
                // Picture index 0 is the first still, 261218101600, which has a blue rear twin, so
                // the rear switch below has something to show.
                playlist.PlayItem(0, PlayListWindow.PLAY_TARGET.PICTURE);
                Assert.True(Ui.WaitFor(() => form.PicWindow.Visible));
                Assert.NotEqual(VideoPlayer.PLAYSTATE.PLAYING, form.Player.PlayState);
                Ui.Click(form, "ButtonFrontRear_Click");
                Assert.Equal(PictureWindow.PLAYERSCREEN.REAR, form.PicWindow.PlayerScreen);
                // The bottom-left position zooms by 2 and centres vertically at 0.75, the lower
                // half.
                Ui.Call(form, "PosBLMenuItem_Click", Ui.Field<ToolStripMenuItem>(form, "PosBLMenuItem"), EventArgs.Empty);
                Assert.Equal(2, form.PicWindow.Multi);
                Assert.Equal(0.75, form.PicWindow.CenterRateY);

                // Detaching the first picture opens a separate full-screen window; closing that
                // window must dispose it.
                form.DetachPictureboxFromWindow(Ui.Field<MainForm.VideoStillLists>(form, "dcfLists").Pictures.Keys.First());
                var full = Ui.Field<PictureWindow>(form, "fullPicWindow");
                Assert.True(full.Visible && full.FullScreen);
                full.Close();
                Assert.True(full.IsDisposed);

                // Starting playback hides the picture window again.
                Ui.Click(form, "Button_Play_Click");
                Assert.True(Ui.WaitFor(() => !form.PicWindow.Visible));
            }, Card);
        }
    }
}
