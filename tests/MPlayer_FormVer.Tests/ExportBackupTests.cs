using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class ExportBackupTests
    {
        private static readonly string Card = TestCard.Create();

        private static string TempDir(string name)
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        [Fact]
        public void ExportWritesARoutePerFileAndAPlacemarkPerEventAsKmlAndKmz()
        {
            string dir = TempDir("kml");
            string kml = Path.Combine(dir, "routes.kml"), kmz = Path.Combine(dir, "routes.kmz");
            Ui.Run(form =>
            {
                Ui.Answering(() => Ui.Click(form, "ExportKmzMenuItem_Click"), Ui.SaveAs(kml), Ui.Press("OK"));
                Ui.Answering(() => Ui.Click(form, "ExportKmzMenuItem_Click"), Ui.SaveAs(kmz), Ui.Press("OK"));
            }, Card);
            XNamespace ns = "http://www.opengis.net/kml/2.2";
            XDocument doc = XDocument.Load(kml);
            var lines = doc.Descendants(ns + "LineString").ToList();
            Assert.Equal(2, lines.Count);
            string first = lines[0].Element(ns + "coordinates").Value.Trim().Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0];
            string[] lonLat = first.Split(',');
            Assert.Equal(TestCard.Lon(0), double.Parse(lonLat[0], System.Globalization.CultureInfo.InvariantCulture), 5);
            Assert.Equal(TestCard.Lat(0), double.Parse(lonLat[1], System.Globalization.CultureInfo.InvariantCulture), 5);
            Assert.Contains(doc.Descendants(ns + "name"), n => n.Value == Properties.Resources.STRING_EVENT_EVENTREC);
            using (ZipArchive zip = ZipFile.OpenRead(kmz))
            using (var reader = new StreamReader(zip.GetEntry("doc.kml").Open()))
            {
                Assert.Equal(File.ReadAllText(kml), reader.ReadToEnd());
            }
        }

        [Fact]
        public void BackupCopiesFrontRearAndInfoFilesKeepingTheLayout()
        {
            string destination = TempDir("backup");
            Ui.Run(form =>
            {
                Ui.Answering(() => Ui.Click(form, "BackupMenuItem_Click"),
                    backup =>
                    {
                        Ui.Controls(backup).OfType<TextBox>().First().Text = destination;
                        return Ui.Press("Start")(backup);
                    },
                    Ui.Press("OK"),
                    Ui.Press("Close"));
                Assert.Equal(destination, form.Settings.BackupPath);
            }, Card);
            var expected = Directory.GetFiles(Card, "*", SearchOption.AllDirectories).Select(f => f.Substring(Card.Length)).OrderBy(f => f).ToList();
            var copied = Directory.GetFiles(destination, "*", SearchOption.AllDirectories).Select(f => f.Substring(destination.Length)).OrderBy(f => f).ToList();
            Assert.Equal(expected, copied);
            Assert.All(expected, f => Assert.Equal(File.ReadAllBytes(Card + f), File.ReadAllBytes(destination + f)));
        }

        [Fact]
        public void ExportAndBackupWithNothingLoadedSaySo()
        {
            Ui.Run(form =>
            {
                var seen = Ui.Answering(() => Ui.Click(form, "ExportKmzMenuItem_Click"), Ui.Press("OK"));
                seen.AddRange(Ui.Answering(() => Ui.Click(form, "BackupMenuItem_Click"), Ui.Press("OK")));
                Assert.Equal(new[] { Properties.Resources.STRING_ERROR_NO_DATA_LOADED, Properties.Resources.STRING_ERROR_NO_DATA_LOADED }, seen);
            });
        }
    }
}
