/*
 * Covers the recorder settings file, the about box, the language and unit menus, and deleting or
 * protecting a recording. Dialogs are answered in the order they open, through a timer that
 * presses their buttons. The settings test checks the saved file's header, the XOR checksum over
 * its block and reading both the full and the header-only forms. The language and unit test
 * expects each choice to write settings.xml and close the form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using MPlayer_FormVer.ChildForms;
using TrackBarCustom;
using Xunit;

namespace MPlayer_FormVer.Tests
{
    public class SettingsAboutTests
    {
        [Fact]
        public void RecorderSettingsAreSavedAndReadBackWithHeaderModelAndChecksum()
        {
            // An empty folder: no SYSTEM/settings.bin exists yet, so the first message is the one
            // saying the file cannot be read.
            string card = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "set-" + Guid.NewGuid().ToString("N"))).FullName;
            List<string> seen = null;
            Ui.Run(form =>
            {
                // The answers follow the dialogs in order: OK on the unreadable-file message, then
                // the edited settings dialog's OK, Yes to confirm and OK on the saved message.
                seen = Ui.Answering(() => Ui.Click(form, "RecorderSettingMenuItem_Click"),
                    Ui.Press("OK"),
                    dialog =>
                    {
                        // The fourth quality radio button is stored as 3.
                        Ui.Field<List<RadioButton>>(dialog, "radiosVideoQuality")[3].Checked = true;
                        Ui.Field<FakeTrackBar>(dialog, "trackBar_ParkRecSense").Value = 4;
                        return Ui.Press(Properties.Resources.STRING_OK)(dialog);
                    },
                    Ui.Press("Yes"),
                    Ui.Press("OK"));
            }, card);
            Assert.Equal(Properties.Resources.STRING_SET_FILE_NONREAD, seen[0]);
            Assert.Equal(Properties.Resources.STRING_SET_SAVE, seen.Last());

            byte[] bytes = File.ReadAllBytes(Path.Combine(card, "SYSTEM", "settings.bin"));
            // The header holds "SETD" in bytes 0 to 3 and the number 14 as a UInt16 at byte 4.
            // Byte 15 must equal the XOR of the 240 bytes from 16 to 255.
            Assert.Equal("SETD", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            Assert.Equal(14, BitConverter.ToUInt16(bytes, 4));
            Assert.Equal(bytes.Skip(16).Take(240).Aggregate((byte)0, (x, b) => (byte)(x ^ b)), bytes[15]);
            var param = new SettingWindow.SettingParam();
            // Read returns 0 when the file is accepted.
            Assert.Equal(0, param.Read(card));
            Assert.Equal(3, param.VideoQuality);
            Assert.Equal(4, param.ParkRecSense);
            // A value not touched in the dialog keeps its default.
            Assert.Equal(SettingWindow.Defaults.EventRecSense, param.EventRecSense);

            // a file without the optional diagnostic block: the 256-byte header block alone
            File.WriteAllBytes(Path.Combine(card, "SYSTEM", "settings.bin"), bytes.Take(256).ToArray());
            var header = new SettingWindow.SettingParam();
            Assert.Equal(0, header.Read(card));
            Assert.Equal(3, header.VideoQuality);
            // Without the extra bytes after the 256-byte block, the diagnostic data stays null.
            Assert.Null(header.Diagnoctic);

            // Flipping one byte inside the checksummed range makes Read return -1.
            bytes[16] ^= 0xFF;
            File.WriteAllBytes(Path.Combine(card, "SYSTEM", "settings.bin"), bytes);
            Assert.Equal(-1, param.Read(card));
        }

        [Fact]
        public void AboutShowsTheVersionAndTheMenusCheckTheCurrentLanguageAndUnit()
        {
            Ui.Run(form =>
            {
                List<string> seen = Ui.Answering(() => Ui.Click(form, "VersionMenuItem_Click"), Ui.Press("OK"));
                // The box shows the application name and the version on two lines.
                Assert.Equal(Properties.Resources.STRING_APPNAME + Environment.NewLine + "Version " + form.Version.FileVersion, seen.Single());
                Ui.Click(form, "LanguageMenuItem_DropDownOpening");
                // The form was created with en-US, so English is the checked language.
                Assert.True(Ui.Field<ToolStripMenuItem>(form, "enMenuItem").Checked);
                Assert.False(Ui.Field<ToolStripMenuItem>(form, "jpMenuItem").Checked);
                Ui.Click(form, "SpeedUnitMenuItem_DropDownOpening");
                Assert.True(Ui.Field<ToolStripMenuItem>(form, "kmhMenuItem").Checked);
                // Asking for the language already in use returns false.
                Assert.False((bool)Ui.Call(form, "SetLanguage", "en-US"));
            });
        }

        /// <summary>
        /// The restart starts Application.ExecutablePath, here the test runner, with the culture name:
        /// it answers "file not found: de-DE" on the console and ends.
        /// </summary>
        [Fact]
        public void ALanguageOrUnitChoiceWritesTheSettingsAndRestarts()
        {
            // Taken inside the form so the finally block can remove the settings.xml that these
            // choices write.
            string settingsFile = null;
            try
            {
                Ui.Run(form =>
                {
                    settingsFile = Path.Combine(form.AppFilesPath, "settings.xml");
                    Ui.Click(form, "MphMenuItem_Click");
                    Assert.True(form.IsDisposed);
                });
                // Choosing mph stores SpeedUnit as true.
                Assert.Equal("true", XDocument.Load(settingsFile).Root.Element("SpeedUnit").Value);
                Ui.Run(form =>
                {
                    Ui.Call(form, "DeMenuItem_Click", Ui.Field<ToolStripMenuItem>(form, "deMenuItem"), EventArgs.Empty);
                    Assert.True(form.IsDisposed);
                });
                // The language is stored as the numeric culture identifier.
                Assert.Equal(new CultureInfo("de-DE").LCID.ToString(), XDocument.Load(settingsFile).Root.Element("LCID").Value);
            }
            finally
            {
                File.Delete(settingsFile);
            }
        }

        [Fact]
        public void DeleteRemovesTheRecordingAfterYesAndProtectMakesItReadOnly()
        {
            // A folder of its own, since this test deletes files from it.
            string card = TestCard.Create();
            Ui.Run(form =>
            {
                // Index 0 is the front file and index 1 the rear twin; the info file shares the
                // front file's name with .NMEA.
                string front = form.Player.FilePath[0], rear = form.Player.FilePath[1], info = Path.ChangeExtension(front, ".NMEA");
                Ui.Click(form, "ProtectMenuItem_Click");
                // Protect marks all three files read-only.
                Assert.True(new FileInfo(front).IsReadOnly && new FileInfo(rear).IsReadOnly && new FileInfo(info).IsReadOnly);
                Ui.Answering(() => Ui.Click(form, "DeleteMenuItem_Click"), Ui.Press("No"));
                Assert.True(File.Exists(front));
                Ui.Answering(() => Ui.Click(form, "DeleteMenuItem_Click"), Ui.Press("Yes"));
                // After Yes, all three files are gone even though they were read-only.
                Assert.False(File.Exists(front) || File.Exists(rear) || File.Exists(info));
                // The list drops from three videos to two.
                Assert.Equal(2, Ui.Field<MainForm.VideoStillLists>(form, "dcfLists").Videos.Count);
            }, card);
        }
    }
}
