/*
 * Checks what the main form shows at start, on closing, with a generated card and with an empty
 * folder. The card test counts the lists built from the folder's NORMAL, EVENT, REAR and PICTURE
 * entries, then checks which file plays first and that choosing another entry plays it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MPlayer_FormVer.ChildForms;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class StartFolderTests
    {
        private static readonly string Card = TestCard.Create();

        [Fact]
        public void StartShowsMenusAndClosingWritesSettings()
        {
            string settingsFile = null;
            Ui.Run(form =>
            {
                settingsFile = Path.Combine(form.AppFilesPath, "settings.xml");
                // Deleted first, so finding it afterwards shows that exiting wrote it.
                File.Delete(settingsFile);
                var menu = Ui.Field<MenuStrip>(form, "menuStrip");
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Text == Properties.Resources.STRING_MENU_FILE);
                Assert.NotNull(Ui.Field<PictureBox>(form, "picBoxSpeedMeter").Image);
                // Single fails unless exactly one playlist is placed in the title list panel.
                Ui.Field<Control>(form, "panelTitlelist").Controls.OfType<PlayListWindow>().Single();
                Ui.Click(form, "ExitAppMenuItem_Click");
            });
            Assert.True(File.Exists(settingsFile));
        }

        [Fact]
        public void OpeningAFolderListsItAndPlaysTheFirstVideo()
        {
            Ui.Run(form =>
            {
                var lists = Ui.Field<MainForm.VideoStillLists>(form, "dcfLists");
                // The two NORMAL videos and the EVENT one count as videos; the REAR files are
                // listed apart. There are two pictures, one with a rear twin.
                Assert.Equal(3, lists.Videos.Count);
                Assert.Single(lists.RearVideos);
                Assert.Equal(2, lists.Pictures.Count);
                Assert.Single(lists.RearPictures);
                Assert.Single(lists.Events);
                Assert.Equal(Properties.Resources.STRING_EVENT_EVENTREC, lists.Events[0].Event);
                // The file name 261218101500, read as yyMMddHHmmss, gives 18 December 2026,
                // 10:15:00.
                Assert.Equal(new DateTime(2026, 12, 18, 10, 15, 0), lists.Videos.Values.First().FileDate);
                Assert.True(Ui.WaitFor(() => form.Player.PlayState == DsPlayer.VideoPlayer.PLAYSTATE.PLAYING));
                Assert.EndsWith("261218101500.MP4", Ui.Field<ToolStripStatusLabel>(form, "labelFileName").Text);
                var playlist = Ui.Field<PlayListWindow>(form, "playlistWindow");
                playlist.PlayItem(1, PlayListWindow.PLAY_TARGET.FILE);
                Assert.True(Ui.WaitFor(() => Ui.Field<ToolStripStatusLabel>(form, "labelFileName").Text.EndsWith("261218101510.MP4")));
            }, Card);
        }

        [Fact]
        public void AnEmptyFolderLoadsWithoutError()
        {
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            Ui.Run(form =>
            {
                // Nothing to play: the count is zero, the state is NONE and the rear switch stays
                // off.
                Assert.Equal(0, form.Player.Count);
                Assert.Equal(DsPlayer.VideoPlayer.PLAYSTATE.NONE, form.Player.PlayState);
                Assert.False(Ui.Field<OrginalButton>(form, "ButtonFrontRear").Enabled);
            }, empty);
        }
    }
}
