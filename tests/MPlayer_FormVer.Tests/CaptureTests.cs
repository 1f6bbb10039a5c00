using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DsPlayer;
using MPlayer_FormVer.ChildForms;
using TrackBarCustom;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class CaptureTests
    {
        private static readonly string Card = TestCard.Create();

        private static string Tag(Image image, int id)
        {
            return Encoding.ASCII.GetString(image.PropertyItems.Single(p => p.Id == id).Value).TrimEnd('\0');
        }

        private static double Rational(Image image, int id, int index = 0)
        {
            byte[] v = image.PropertyItems.Single(p => p.Id == id).Value;
            return (double)BitConverter.ToUInt32(v, index * 8) / BitConverter.ToUInt32(v, index * 8 + 4);
        }

        [Fact]
        public void CaptureSavesTheFrameWithExifOfThatMomentAndCancelSavesNothing()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "capt-" + Guid.NewGuid().ToString("N"))).FullName;
            Ui.Run(form =>
            {
                Assert.True(Ui.WaitFor(() => form.Player.PlayState == VideoPlayer.PLAYSTATE.PLAYING));
                Ui.Click(form, "Button_Play_Click");
                Ui.Field<FakeTrackBar>(form, "trackBarPlayPosition").Value = 5000;
                form.Player.PlayPosition = 5d;

                Ui.Answering(() => Ui.Click(form, "Button_Capt_Click"), Ui.Press("Cancel"));
                Assert.Empty(Directory.GetFiles(dir));

                string jpg = Path.Combine(dir, "shot.jpg");
                Ui.Answering(() => Ui.Click(form, "Button_Capt_Click"), Ui.SaveAs(jpg));
                string png = Path.Combine(dir, "shot.png");
                Ui.Answering(() => Ui.Click(form, "Button_Capt_Click"), Ui.SaveAs(png));
                using (Image image = Image.FromFile(jpg))
                {
                    Assert.Equal("2026:12:18 10:15:05", Tag(image, 0x9003));
                    Assert.Equal("N", Tag(image, 0x0001));
                    Assert.Equal("E", Tag(image, 0x0003));
                    double lon = Rational(image, 0x0004) + Rational(image, 0x0004, 1) / 60 + Rational(image, 0x0004, 2) / 3600;
                    Assert.Equal(TestCard.Lon(50), lon, 4);
                    Assert.Equal(TestCard.SpeedKmh(50), Rational(image, 0x000D), 1);
                    Assert.Equal(87.5, Rational(image, 0x0011), 1);
                    Assert.Equal("WGS84", Tag(image, 0x0012));
                }
                using (Image image = Image.FromFile(png))
                {
                    Assert.True(image.Width > 0);
                }
            }, Card);
        }
    }
}
