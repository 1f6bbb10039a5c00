/*
 * Drives playback through the main form's own button and trackbar handlers, and checks the
 * player's state, position, rate and labels after each step. One test uses a folder with an
 * unplayable middle file to check that Next skips and logs it. Another test seeks within a video
 * that has an info file and reads the acceleration and speed readouts, the chart marker and the
 * scale button. The last test cycles the front/rear and picture-in-picture views, the zoom
 * positions, the mouse-wheel zoom and flip.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DsPlayer;
using MPlayer_FormVer.ChildForms;
using TrackBarCustom;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class PlayTests
    {
        private static readonly string Card = TestCard.Create();

        /// <summary>
        /// The value is set between the form's mouse-down and mouse-up handlers, as a drag would
        /// set it. The 200 ms pump then lets the player and the labels catch up.
        /// </summary>
        private static void Seek(MainForm form, int milliseconds)
        {
            var bar = Ui.Field<FakeTrackBar>(form, "trackBarPlayPosition");
            var mouse = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            Ui.Call(form, "TrackBar_MouseDown", bar, mouse);
            bar.Value = milliseconds;
            Ui.Call(form, "TrackBar_MouseUp", bar, mouse);
            Ui.Pump(200);
        }

        [Fact]
        public void PlayPauseSeekSkipSpeedVolumeAndNextSkippingABrokenFile()
        {
            // A folder of its own: three NORMAL files one minute apart, where the middle one is
            // text and not a video, and the last one lasts only 2 s.
            string root = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
            TestCard.Video(root, "NORMAL", "261218090000", false);
            File.WriteAllText(Path.Combine(root, "NORMAL", "261218090100.MP4"), "not a video");
            TestCard.Video(root, "NORMAL", "261218090200", false, 2);
            Ui.Run(form =>
            {
                VideoPlayer player = form.Player;
                Assert.True(Ui.WaitFor(() => player.PlayState == VideoPlayer.PLAYSTATE.PLAYING));
                // This folder has no REAR folder, so the front/rear button stays disabled.
                Assert.False(Ui.Field<OrginalButton>(form, "ButtonFrontRear").Enabled);
                Ui.Pump(600);
                Assert.True(player.PlayPosition > 0.2);

                Ui.Click(form, "Button_Play_Click");
                Assert.Equal(VideoPlayer.PLAYSTATE.PAUSED, player.PlayState);
                double held = player.PlayPosition;
                Ui.Pump(500);
                // While paused, the position must stay equal to two decimal places across half a
                // second.
                Assert.Equal(held, player.PlayPosition, 2);

                Seek(form, 6000);
                Assert.Equal(6d, player.PlayPosition, 1);
                // The videos are 10 s long, hence the total of 00:00:10.
                Assert.Equal("00:00:06/00:00:10", Ui.Field<Label>(form, "labelTimeDisplay").Text);
                Ui.Click(form, "ButtonBwd_Click");
                // Backward jumps 5 s here: from 6 s to 1 s.
                Assert.Equal(1d, player.PlayPosition, 1);

                Ui.Click(form, "ButtonSpeed_Click");
                Assert.Equal(2d, player.Rate);
                Assert.Equal("x2", Ui.Field<OrginalButton>(form, "buttonSpeed").Text);
                form.SetMediaPlayerVolume(30);
                // The volume is stored in the settings as well as applied to the player.
                Assert.Equal(30, form.Settings.Volume);
                Assert.Equal(30, form.GetMediaPlayerVolume());

                Ui.Click(form, "Button_Next_Click");
                Assert.True(Ui.WaitFor(() => player.CurrentIndex == 2));
                // The unplayable file, index 1, is skipped and its name is written to MF.log in
                // the application files folder.
                Assert.Contains("261218090100.MP4", File.ReadAllText(Path.Combine(form.AppFilesPath, "MF.log")));
                // The x2 rate carries over to the next file.
                Assert.Equal(2d, player.Rate);
                // The last file lasts 2 s, so at x2 it ends quickly; the player stops on index 2
                // and does not wrap to the start.
                Assert.True(Ui.WaitFor(() => player.PlayState == VideoPlayer.PLAYSTATE.STOPPED, 8000));
                Assert.Equal(2, player.CurrentIndex);
            }, root);
        }

        [Fact]
        public void SensorViewFollowsTheMomentAndScaleButtonCycles()
        {
            Ui.Run(form =>
            {
                Assert.True(Ui.WaitFor(() => form.Player.PlayState == VideoPlayer.PLAYSTATE.PLAYING));
                Ui.Click(form, "Button_Play_Click");
                // 5 s is record 50, inside the braking spike: GX(50) = -0.8. The speed is 60 * 50
                // / 99 = 30.30 km/h, stored in knots and shown as 30.3.
                Seek(form, 5000);
                Assert.Equal("X:-0.80G", Ui.Field<Label>(form, "labelGXInfo").Text);
                Assert.Equal("Speed:30.3", Ui.Field<Label>(form, "labelSpeedInfo").Text);
                var line = Ui.Field<PictureBox>(form, "lineOnChart");
                var chart = Ui.Field<System.Windows.Forms.DataVisualization.Charting.Chart>(form, "chartAccel");
                Assert.True(line.Visible);
                Assert.Equal((int)chart.ChartAreas[0].AxisX.ValueToPixelPosition(51d), line.Left);
                // The fourth series carries one point per info record.
                Assert.Equal(TestCard.Records, chart.Series[3].Points.Count);
                Image scope = Ui.Field<PictureBox>(form, "picboxScope").Image;
                Image meter = Ui.Field<PictureBox>(form, "picBoxSpeedMeter").Image;
                // At 1 s (record 10) the spike is over, so X reads 0.02. Both gauge images must be
                // replaced by new instances, not redrawn in place.
                Seek(form, 1000);
                Assert.NotSame(scope, Ui.Field<PictureBox>(form, "picboxScope").Image);
                Assert.NotSame(meter, Ui.Field<PictureBox>(form, "picBoxSpeedMeter").Image);
                Assert.Equal("X:0.02G", Ui.Field<Label>(form, "labelGXInfo").Text);

                var scale = Ui.Field<Button>(form, "buttonScale");
                // Each click advances the scale to the next value in this order.
                foreach (string text in new[] { "1G", "2G", "0.5G" })
                {
                    Ui.Click(form, "ButtonScale_Click");
                    Assert.Equal(text, scale.Text);
                }

                // the second video has no info file
                Ui.Field<PlayListWindow>(form, "playlistWindow").PlayItem(1, PlayListWindow.PLAY_TARGET.FILE);
                Assert.True(Ui.WaitFor(() => Ui.Field<ToolStripStatusLabel>(form, "labelDCFNo").Text.EndsWith("Not Found")));
                // With no info file, the G readout falls back to zero.
                Assert.Equal("X:0.00G", Ui.Field<Label>(form, "labelGXInfo").Text);
                Ui.Click(form, "Button_Prev_Click");
                Assert.True(Ui.WaitFor(() => Ui.Field<ToolStripStatusLabel>(form, "labelDCFNo").Text.EndsWith(" Found")));
            }, Card);
        }

        [Fact]
        public void FrontRearPinPZoomAndFlip()
        {
            Ui.Run(form =>
            {
                VideoPlayer player = form.Player;
                Assert.True(Ui.WaitFor(() => player.PlayState == VideoPlayer.PLAYSTATE.PLAYING));
                // Enabled because the first video has a rear twin under REAR/NORMAL.
                Assert.True(Ui.Field<OrginalButton>(form, "ButtonFrontRear").Enabled);
                Ui.Click(form, "ButtonFrontRear_Click");
                Assert.Equal(VideoPlayer.PLAYERSCREEN.REAR, player.PlayerScreen);
                Assert.Equal(PictureWindow.PLAYERSCREEN.REAR, form.PicWindow.PlayerScreen);
                // Backslashes are turned into the platform separator so the path check works on
                // either separator.
                Assert.Contains(Path.Combine("REAR", "NORMAL"), Ui.Field<ToolStripStatusLabel>(form, "labelFileName").Text.Replace('\\', Path.DirectorySeparatorChar));
                // Picture-in-picture nests the other camera inside the current one. Front/rear
                // then swaps which camera is the main picture, and a second picture-in-picture
                // press returns to FRONT alone.
                Ui.Click(form, "ButtonPinP_Click");
                Assert.Equal(VideoPlayer.PLAYERSCREEN.REAR_FRONT, player.PlayerScreen);
                Ui.Click(form, "ButtonFrontRear_Click");
                Assert.Equal(VideoPlayer.PLAYERSCREEN.FRONT_REAR, player.PlayerScreen);
                Ui.Click(form, "ButtonPinP_Click");
                Assert.Equal(VideoPlayer.PLAYERSCREEN.FRONT, player.PlayerScreen);

                // The top-right position is zoom 2 centred at X 0.75 and Y 0.25. It is applied to
                // both the player and the picture window.
                Ui.Call(form, "PosTRMenuItem_Click", Ui.Field<ToolStripMenuItem>(form, "PosTRMenuItem"), EventArgs.Empty);
                Assert.Equal(2, player.Multi);
                Assert.Equal(0.75, player.CenterRateX);
                Assert.Equal(0.25, form.PicWindow.CenterRateY);

                // manual: the mouse wheel over the video zooms within 1..5
                Ui.Call(form, "PosManualMenuItem_Click", Ui.Field<ToolStripMenuItem>(form, "PosManualMenuItem"), EventArgs.Empty);
                Panel panel = form.Panel_mediaPlayer;
                // The cursor is put over the video panel before the wheel messages are sent.
                Cursor.Position = panel.PointToScreen(new Point(panel.Width / 2, panel.Height / 2));
                for (int i = 0; i < 6; i++)
                {
                    // 0x020A is WM_MOUSEWHEEL. The high word of wParam, 120, is one notch forward.
                    Message wheel = Message.Create(panel.Handle, 0x020A, (IntPtr)(120 << 16), IntPtr.Zero);
                    Assert.True(form.PreFilterMessage(ref wheel));
                }
                // Six notches end at 5, the upper bound.
                Assert.Equal(5, player.Multi);

                // The all position goes back to no zoom.
                Ui.Call(form, "PosALLMenuItem_Click", Ui.Field<ToolStripMenuItem>(form, "PosALLMenuItem"), EventArgs.Empty);
                Assert.Equal(1, player.Multi);
                Ui.Click(form, "FlipMenuItem_Click");
                Assert.True(player.Flip);
                Assert.True(form.PicWindow.Flip);
            }, Card);
        }
    }
}
