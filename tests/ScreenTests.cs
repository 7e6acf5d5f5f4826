using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PWGBACKUPDEFS;
using PWGCOMMAND;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    /// <summary>The device screens on their own, as the menu opens them, without a main window.</summary>
    public class ScreenTests
    {
        public ScreenTests()
        {
            StaticGlobals.SetGlobalMain(null); // the status is then seen in lastStatusMessage
            // The device and service objects translate with the same table as T, so the message
            // boxes compare equal to T's text.
            StaticGlobals.PWGIII.SetTranslate(StaticGlobals.LOC);
            StaticGlobals.PWGService.SetTranslate(StaticGlobals.LOC);
        }

        static string T(string key, params object[] args) { return StaticGlobals.LOC.GetString(key, args); }
        static string Text(Form form, string box) { return Sandbox.Field<TextBox>(form, box).Text; }
        static bool StartEnabled(Form form) { return Sandbox.Field<Button>(form, "buttonStart").Enabled; }

        static SummaryForm Status()
        {
            var form = new SummaryForm();
            // The read happens in the Shown handler, so calling it directly fills the form without
            // showing it.
            Sandbox.Call(form, "SummaryForm_Shown", form, EventArgs.Empty);
            return form;
        }

        static EraseForm Erase(Sandbox box, string status)
        {
            // The status is set before the form is created because the Shown handler checks it.
            // Boxes are cleared so each call sees only its own messages.
            PWGIIIDevice.SetValue("Status", status);
            box.Boxes.Clear();
            var form = new EraseForm();
            Sandbox.Call(form, "EraseForm_Shown", form, EventArgs.Empty);
            return form;
        }

        static void Start(Form form, string handler = "buttonStart_Click") { Sandbox.Call(form, handler, null, EventArgs.Empty); }

        [Fact]
        public void StatusShowsTheUnitBothSectionsAndTheLastFiles()
        {
            using (var box = new Sandbox())
            {
                var form = Status();
                Assert.Equal("0000300001234567", Text(form, "textSN"));
                Assert.Equal("Master", Text(form, "textType"));
                Assert.Equal("1.2A", Text(form, "textFW"));
                Assert.Equal("EDC17C46", Text(form, "textEcuType"));
                Assert.Equal("DQ250", Text(form, "textEcuTypeTcm"));
                Assert.Equal("ECM_stage1.bin", Text(form, "textLastFile"));
                Assert.Equal("TCM_stage1.bin", Text(form, "textLastFileTcm"));
                // On success lastStatusMessage holds the untranslated key. On failure it holds
                // translated text, as the asserts below show.
                Assert.Equal("IDS_READY", StaticGlobals.lastStatusMessage);
                Assert.Empty(box.Boxes);
            }
        }

        [Fact]
        public void StatusTakesTheLastFileFromTheStatusAndShowsReadErrors()
        {
            using (var box = new Sandbox())
            {
                // Without Last.dat, status 161 names the first present of sections 64, 80, 6, 48.
                File.Delete(box.UnitFile("Data/Last.dat"));
                PWGIIIDevice.SetValue("Status", "161");
                // All four sections share the same 240 zero bytes. Only their type and description
                // matter here.
                var data = new byte[240];
                Func<byte, string, KeyValuePair<s_INDEX_ENTRY, byte[]>> section = (type, name) =>
                    new KeyValuePair<s_INDEX_ENTRY, byte[]>(new s_INDEX_ENTRY { Type = type, Description = name }, data);
                File.WriteAllBytes(Path.Combine(box.Unit, "unique.bin"), Sandbox.BuildBackup(true,
                    section(0, "ecm"), section(16, "tcm"), section(6, "mod.bin"), section(80, "db.bin")));
                var form = Status();
                Assert.Equal("db.bin", Text(form, "textLastFile"));
                Assert.Equal("IDS_READY", StaticGlobals.lastStatusMessage);

                // A section that does not decompress stops the read with its text.
                var unique = File.ReadAllBytes(Path.Combine(box.Unit, "unique.bin"));
                // The first 512 bytes stay intact and everything after them becomes 0xFF. The file
                // is still found, and the failure comes from decompressing.
                for (int i = 512; i < unique.Length; i++) unique[i] = 0xFF;
                File.WriteAllBytes(Path.Combine(box.Unit, "unique.bin"), unique);
                form = Status();
                Assert.Equal(T("U_FILE_ERROR_DECOMPRESS"), StaticGlobals.lastStatusMessage);
                // A failed read leaves the fields empty rather than partly filled.
                Assert.Equal("", Text(form, "textSN"));

                // No backup at all: the "device empty" box.
                File.Delete(Path.Combine(box.Unit, "unique.bin"));
                Status();
                Assert.Equal(new[] { T("IDS_DEVICE_EMPTY") }, box.Boxes);
                Assert.Equal(T("U_FILE_NOTFOUND"), StaticGlobals.lastStatusMessage);
            }
        }

        [Fact]
        public void EraseErasesAUsedUnit()
        {
            using (var box = new Sandbox())
            {
                var form = Erase(box, "160");
                Assert.Empty(box.Boxes);
                Start(form);
                // A confirmation, then success. Status 51 is the erased state, the same one the
                // refusal list below treats as already erased.
                Assert.Equal(new[] { T("IDS_CONFIRM_ERASE"), T("IDS_ERASE_OK") }, box.Boxes);
                Assert.Equal("51", box.UnitValue("Status"));
                Assert.False(File.Exists(Path.Combine(box.Unit, "unique.bin")));
                Assert.True(StartEnabled(form));
            }
        }

        [Fact]
        public void EraseRefusesWhatItMustNotErase()
        {
            using (var box = new Sandbox())
            {
                var unique = Path.Combine(box.Unit, "unique.bin");
                // Each entry is "status:message key". Every refused status shows exactly that one
                // box and leaves Start disabled.
                foreach (var s in new[] { "0:IDS_NEW", "51:IDS_ALREADY_ERASED", "245:IDS_NOTHING_TO_ERASE" })
                {
                    var form = Erase(box, s.Split(':')[0]);
                    Assert.Equal(new[] { T(s.Split(':')[1]) }, box.Boxes);
                    Assert.False(StartEnabled(form));
                }

                // No internet: a warning, and no question.
                var erase = Erase(box, "160");
                // The service path is pointed at a folder that does not exist, so the service
                // cannot be reached. It is restored at the next step so the later starts reach it.
                Environment.SetEnvironmentVariable("PWG_SERVICE", Path.Combine(box.Root, "none"));
                Start(erase);
                Assert.Equal(new[] { T("IDS_NEED_INTERNET") }, box.Boxes);
                Environment.SetEnvironmentVariable("PWG_SERVICE", box.Service);

                // With status 161 the user is asked first and then refused. The status and the
                // backup on the unit stay as they were.
                Start(Erase(box, "161"));
                Assert.Equal(new[] { T("IDS_CONFIRM_ERASE"), T("IDS_NOT_ERASABLE") }, box.Boxes);
                Assert.Equal("161", box.UnitValue("Status"));
                Assert.True(File.Exists(unique));
            }
        }

        /// <summary>
        /// The plain block is 128 bytes with 'Z', 'Z', 0xCC and the marker at offsets 70 to 73. It
        /// is compressed, then every byte is XORed with 0x4B. Marker 0xEE is accepted and 0xEF
        /// rejected.
        /// </summary>
        static byte[] Vinpin(byte marker)
        {
            var plain = new byte[128];
            new byte[] { (byte)'Z', (byte)'Z', 0xCC, marker }.CopyTo(plain, 70);
            return Sandbox.GenericCompress(plain).Select(b => (byte)(b ^ 0x4B)).ToArray();
        }

        static ExtraFileForm ExtraFile(byte[] data, int browses = 1)
        {
            var form = new ExtraFileForm();
            // The file is written next to the unit folder, outside it, so only the upload can put
            // it on the unit.
            string file = Path.Combine(Path.GetDirectoryName(PWGIIIDevice.Folder), "vinpin.bin");
            File.WriteAllBytes(file, data);
            // Each pass answers one file dialog. Two passes test that browsing again gives the
            // menu back correctly.
            for (int i = 0; i < browses; i++)
            {
                Sandbox.AnswerFileDialog(file);
                Start(form, "buttonBrowse_Click");
            }
            Start(form, "buttonAvvia_Click");
            return form;
        }

        [Fact]
        public void ExtraFileUploadsAVinpinFile()
        {
            using (var box = new Sandbox())
            {
                var data = Vinpin(0xEE);
                ExtraFile(data);
                // The unit stores the uploaded bytes as they were chosen, still compressed and
                // XORed.
                Assert.Equal(data, File.ReadAllBytes(box.UnitFile("TMP/VINPIN.dat")));
                Assert.Equal(new[] { T("IDS_WRITE_OK") }, box.Boxes);
            }
        }

        [Fact]
        public void ExtraFileGivesTheMenuBackAtItsLevelAfterASecondBrowse()
        {
            using (var box = new Sandbox())
            {
                var tree = Sandbox.Field<CommonComponents.TreeMenu>(box.Identified(), "treeMenu");
                // Level 1 is set first so the test can see that the same level is restored
                // afterwards.
                tree.EnableNodes(1);
                ExtraFile(Vinpin(0xEE), 2);
                Assert.Equal(new[] { T("IDS_WRITE_OK") }, box.Boxes);
                Assert.Equal(1, tree.GetEnableLevel());

                // A file that is gone when it is read: the error is shown and the menu stays usable.
                string gone = Path.Combine(box.Root, "gone.bin");
                File.WriteAllBytes(gone, Vinpin(0xEE));
                // The callback deletes the file once the dialog has answered, so the read that
                // follows fails.
                Sandbox.AnswerFileDialog(gone, () => File.Delete(gone));
                Start(new ExtraFileForm(), "buttonBrowse_Click");
                // Two boxes: the earlier write message plus this error.
                Assert.Equal(2, box.Boxes.Count);
                Assert.Equal(1, tree.GetEnableLevel());
            }
        }

        [Fact]
        public void ExtraFileRejectsAWrongMarkerOrABadStream()
        {
            using (var box = new Sandbox())
            {
                ExtraFile(Vinpin(0xEF));
                ExtraFile(Enumerable.Repeat((byte)0xB4, 128).ToArray()); // 0xFF once un-XORed: no deflate block
                // 73 zero bytes end before offset 73, so the block is too short to carry the
                // marker byte.
                ExtraFile(Sandbox.GenericCompress(new byte[73]).Select(b => (byte)(b ^ 0x4B)).ToArray());
                Assert.Equal(Enumerable.Repeat(T("IDS_LOADVINPIN_ERROR"), 3), box.Boxes);
                // None of the three rejected files may leave anything on the unit.
                Assert.False(File.Exists(box.UnitFile("TMP/VINPIN.dat")));
            }
        }

        [Fact]
        public void DownloadSavesTheBackupWhereTheUserChooses()
        {
            using (var box = new Sandbox())
            {
                string saved = Path.Combine(box.Root, "backup.usr");
                // A null answer is a cancelled dialog: that run must save nothing.
                Sandbox.AnswerFileDialog(null);
                Start(new DownloadForm());
                Sandbox.AnswerFileDialog(saved);
                Start(new DownloadForm());
                Assert.Equal(File.ReadAllBytes(Path.Combine(box.Unit, "unique.bin")), File.ReadAllBytes(saved));
                // The backup is the only file in Root, so the cancelled run wrote nothing.
                Assert.Single(Directory.GetFiles(box.Root));
            }
        }

        [Fact]
        public void UploadWritesAndInstallsTheChosenBackupOnlyWhenConfirmed()
        {
            using (var box = new Sandbox())
            {
                string file = Path.Combine(box.Root, "other.usr");
                File.WriteAllBytes(file, Sandbox.BuildBackup(false));
                // The unit starts erased. Only a confirmed upload moves it to 160.
                PWGIIIDevice.SetValue("Status", "51");
                box.Answer = text => DialogResult.No;
                Sandbox.AnswerFileDialog(file);
                Start(new UploadForm(), "buttonBrowse_Click");
                // Answering No keeps the unit's backup unchanged.
                Assert.NotEqual(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(box.Unit, "unique.bin")));

                box.Answer = text => DialogResult.Yes;
                Sandbox.AnswerFileDialog(file);
                Start(new UploadForm(), "buttonBrowse_Click");
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(box.Unit, "unique.bin")));
                Assert.Equal("160", box.UnitValue("Status"));
                // Each run asks once, and only the confirmed run reports a successful write.
                Assert.Equal(new[] { T("IDS_CONFIRM_UPLOAD"), T("IDS_CONFIRM_UPLOAD"), T("IDS_WRITE_OK") }, box.Boxes);

                // The file is gone once confirmed: the error is shown, nothing is sent and Browse works again.
                box.Answer = text => { File.Delete(file); return DialogResult.Yes; };
                Sandbox.AnswerFileDialog(file);
                var upload = new UploadForm();
                Start(upload, "buttonBrowse_Click");
                // Five boxes: the three earlier ones plus this confirmation and the error.
                Assert.Equal(5, box.Boxes.Count);
                Assert.Equal("160", box.UnitValue("Status"));
                Assert.True(Sandbox.Field<Button>(upload, "buttonBrowse").Enabled);
            }
        }

        [Fact]
        public void DownloadLogSavesWhatTheProgramWroteToTheUnit()
        {
            using (var box = new Sandbox())
            {
                // This puts a "Connected to" line into the unit's log for the download to save.
                StaticGlobals.PWGIII.WriteToLog(0);
                string saved = Path.Combine(box.Root, "unit.usrlog");
                Sandbox.AnswerFileDialog(saved);
                Start(new DownloadLogForm());
                Assert.Contains("Connected to", File.ReadAllText(saved));
            }
        }

        [Fact]
        public void DownloadsToAFolderThatIsGoneShowTheErrorAndGiveTheScreenBack()
        {
            using (var box = new Sandbox())
            {
                StaticGlobals.PWGIII.WriteToLog(0);
                var tree = Sandbox.Field<CommonComponents.TreeMenu>(box.Identified(), "treeMenu");
                tree.EnableNodes(1);
                string folder = Path.Combine(box.Root, "saves");
                foreach (Form form in new Form[] { new DownloadForm(), new DownloadLogForm() })
                {
                    // The folder is created again for each form because each run deletes it.
                    Directory.CreateDirectory(folder);
                    // The folder is removed after the dialog answers, so saving into it fails.
                    Sandbox.AnswerFileDialog(Path.Combine(folder, "unit.bin"), () => Directory.Delete(folder));
                    Start(form);
                    Assert.True(StartEnabled(form));
                    Assert.Equal(1, tree.GetEnableLevel());
                }
                // One error box per form.
                Assert.Equal(2, box.Boxes.Count);
            }
        }

        [Fact]
        public void DownloadsWithNothingToReadShowTheErrorAndOpenNoDialog()
        {
            using (var box = new Sandbox())
            {
                File.Delete(Path.Combine(box.Unit, "unique.bin"));
                File.Delete(Path.Combine(box.Unit, "log.txt"));
                var download = new DownloadForm();
                Start(download);
                var log = new DownloadLogForm();
                Start(log);
                // No file dialog answer was queued, so these can only be the two error boxes
                // raised before any dialog would open. The status stays at the ready key.
                Assert.Equal(new[] { T("U_FILE_NOTFOUND"), T("USB_ERROR_LOG") }, box.Boxes);
                Assert.True(StartEnabled(download) && StartEnabled(log));
                Assert.Equal("IDS_READY", StaticGlobals.lastStatusMessage);
            }
        }
    }
}
