using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonResources;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    public class DBDiffTests
    {
        /// <summary>The screen opened on the identified unit, the sample packs on disk and the car list in place.</summary>
        static DBDiffSync Open(Sandbox box, Action beforeShown = null)
        {
            var main = box.Identified();
            File.Copy(Path.Combine(box.Service, "files", "Protocol", "Vehicles_CAR.vhl"), Path.Combine(StaticGlobals.ProtocolsDir, "Vehicles_CAR.vhl"));
            foreach (string f in Directory.GetFiles(Path.Combine(box.Root, "packs"))) File.Copy(f, Path.Combine(StaticGlobals.DBDiffDir, Path.GetFileName(f)));
            beforeShown?.Invoke();
            var form = new DBDiffSync { MdiParent = main };
            // The form is never shown. Its Shown handler is called directly, and that handler does
            // the loading.
            Sandbox.Call(form, "DbDiffSync_Shown", form, EventArgs.Empty);
            return form;
        }

        static DataGridView Grid(DBDiffSync form, string name) { return Sandbox.Field<DataGridView>(form, name); }
        static DataGridViewRow Row(DBDiffSync form, string grid, string name) { return Grid(form, grid).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == name); }
        static string[] Names(DBDiffSync form, string grid) { return Grid(form, grid).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray(); }
        static void Click(DBDiffSync form, string button) { Sandbox.Call(form, button + "_Click", form, EventArgs.Empty); }

        static void Select(DBDiffSync form, string grid, string name)
        {
            var row = Row(form, grid, name);
            row.Selected = true;
            // Selecting a row does not raise CellClick, so the handler is called to do what a
            // click would.
            Sandbox.Call(form, grid + "_CellClick", form, new DataGridViewCellEventArgs(0, row.Index));
        }

        [Fact]
        public void ImportStoresThePackUnderItsNameAndReportsIt()
        {
            using (var box = new Sandbox())
            {
                var form = Open(box);
                string picked = Path.Combine(box.Root, "new pack.pck");
                // The entry DBN08800.DEV becomes the pack DBN088, named after the first six
                // characters of its part.
                using (var zip = new Ionic.Zip.ZipFile(picked)) { zip.AddEntry("DBN08800.DEV", new byte[] { 1, 2, 3 }); zip.Save(); }
                Sandbox.AnswerFileDialog(picked);
                Click(form, "ButtonImport");
                Assert.True(File.Exists(Path.Combine(StaticGlobals.DBDiffDir, "DBN088.pck")));
                Assert.Contains("DBN088", Names(form, "DataGridFiles"));
                Assert.Contains("UploadDbDiffStatistics P0000 | DBN088", box.ServiceLog);
                // After an import the unit's signature file exists.
                Assert.True(File.Exists(box.UnitFile("Data/Sign.dat")));
                Assert.Empty(box.Boxes);

                box.Answer = text => DialogResult.No;
                Sandbox.AnswerFileDialog(picked);
                Click(form, "ButtonImport");
                // A second import of the same file asks before overwriting, and the question names
                // the picked file. Answering No stores nothing new.
                Assert.Equal(new[] { StaticGlobals.LOC.GetString("IDS_OVERWRITE_FILE", "new pack.pck") }, box.Boxes);

                // A file that is not a pack is reported and nothing is stored.
                string bad = Path.Combine(box.Root, "bad.pck");
                File.WriteAllText(bad, "not a pack");
                Sandbox.AnswerFileDialog(bad);
                Click(form, "ButtonImport");
                Assert.Equal("The update failed or the file is not valid.", box.Boxes.Last());
                // Three packs remain: the two sample packs plus DBN088. The bad file added none.
                Assert.Equal(3, Directory.GetFiles(StaticGlobals.DBDiffDir, "*.pck").Length);
                // After a failure the button is enabled again and the progress window is hidden.
                Assert.True(Sandbox.Field<Button>(form, "ButtonImport").Enabled && !StaticGlobals.progressForm.Visible);
            }
        }

        [Fact]
        public void OpenListsPacksAndUnitDatabasesWithTheirState()
        {
            using (var box = new Sandbox())
            {
                string db = box.UnitFile("DATABASE");
                string keep = Path.Combine(box.Root, "keep");
                // With the unit's database folder moved away, the screen creates it again and
                // lists no unit databases.
                Directory.Move(db, keep);
                var form = Open(box, () => File.WriteAllText(Path.Combine(StaticGlobals.DBDiffDir, "DBX00100.dev"), "loose part"));
                Assert.True(Directory.Exists(db));
                Assert.Empty(Names(form, "DataGridDevice"));

                // The loose part became a pack; each pack shows its size and the vehicles naming it.
                Assert.False(File.Exists(Path.Combine(StaticGlobals.DBDiffDir, "DBX00100.dev")));
                Assert.True(File.Exists(Path.Combine(StaticGlobals.DBDiffDir, "DBX001.pck")));
                // The loose part DBX00100.dev became the pack DBX001 before the list was filled.
                Assert.Equal(new[] { "DBE012", "DBT045", "DBX001" }, Names(form, "DataGridFiles").OrderBy(n => n));
                var dbt = Row(form, "DataGridFiles", "DBT045");
                Assert.Equal(145, dbt.Cells[1].Value);
                Assert.Contains("Audi A4", (string)dbt.Cells[2].Value);
                Assert.Contains("DQ250 0AM", (string)dbt.Cells[2].Value);
                Assert.Contains("Fiat Punto", (string)Row(form, "DataGridFiles", "DBE012").Cells[2].Value);

                // Reopened with the sample parts and a 5 MiB part of DBT045 that differs from its pack.
                foreach (string f in Directory.GetFiles(keep)) File.Copy(f, Path.Combine(db, Path.GetFileName(f)));
                File.WriteAllBytes(Path.Combine(db, "DBT04500.DEV"), new byte[5 * 1024 * 1024]);
                Sandbox.Call(form, "DbDiffSync_Shown", form, EventArgs.Empty);
                Assert.Equal(new[] { "DBE012", "DBT045" }, Names(form, "DataGridDevice"));
                // Green means the unit's parts match the pack; red means a part differs.
                Assert.All(Row(form, "DataGridDevice", "DBE012").Cells.Cast<DataGridViewCell>(), c => Assert.Equal(Color.LightGreen, c.Style.BackColor));
                Assert.All(Row(form, "DataGridDevice", "DBT045").Cells.Cast<DataGridViewCell>(), c => Assert.Equal(Color.Red, c.Style.BackColor));
                Assert.Equal("2% [5Mb]", Sandbox.Field<InfoProgressBar>(form, "DevicesMemory").Caption);
                // With nothing selected, the caption shows only the size.
                Assert.Equal("[0Mb]", Sandbox.Field<InfoProgressBar>(form, "SelectedFileMemory").Caption);
                form.Dispose();
            }
        }

        [Fact]
        public void AddSendsTheSelectedPackAndAsksBeforeOverwriting()
        {
            using (var box = new Sandbox())
            {
                var form = Open(box);
                Select(form, "DataGridFiles", "DBT045");
                Assert.Equal(145, Sandbox.Field<InfoProgressBar>(form, "SelectedFileMemory").Value);
                Click(form, "ButtonAdd");
                Assert.Empty(box.Boxes);
                Assert.Equal(700, new FileInfo(box.UnitFile("DATABASE/DBT04500.DEV")).Length);
                Assert.Equal(new[] { "DBE012", "DBT045" }, Names(form, "DataGridDevice"));
                Assert.Equal(Color.LightGreen, Row(form, "DataGridDevice", "DBT045").Cells[1].Style.BackColor);

                // A pack the unit holds: the question comes, and No leaves the unit's copy alone.
                File.WriteAllText(box.UnitFile("DATABASE/DBE01201.DEV"), "changed");
                // The selection is cleared first so that only DBE012 is selected, not DBT045 as
                // well.
                Grid(form, "DataGridFiles").ClearSelection();
                Select(form, "DataGridFiles", "DBE012");
                box.Answer = text => DialogResult.No;
                Click(form, "ButtonAdd");
                Assert.Equal("DBE012 already exists. Overwrite it?", box.Boxes.Single());
                Assert.Equal("changed", File.ReadAllText(box.UnitFile("DATABASE/DBE01201.DEV")));
                form.Dispose();
            }
        }

        [Fact]
        public void RemoveDeletesTheSelectedDatabaseOnlyWhenConfirmed()
        {
            using (var box = new Sandbox())
            {
                var form = Open(box);
                Select(form, "DataGridDevice", "DBE012");
                box.Answer = text => DialogResult.No;
                Click(form, "ButtonRemove");
                Assert.Equal("Delete DBE012 from the unit?", box.Boxes.Single());
                // The sample unit holds the two parts of DBE012 (DBE01200 and DBE01201). After No,
                // both are still there; after Yes, the folder is empty.
                Assert.Equal(2, Directory.GetFiles(box.UnitFile("DATABASE")).Length);

                box.Answer = text => DialogResult.Yes;
                Select(form, "DataGridDevice", "DBE012");
                Click(form, "ButtonRemove");
                Assert.Empty(Directory.GetFiles(box.UnitFile("DATABASE")));
                Assert.Empty(Names(form, "DataGridDevice"));
                form.Dispose();
            }
        }

        [Fact]
        public void SyncSendsOnlyTheChangedPartsWhenConfirmed()
        {
            using (var box = new Sandbox())
            {
                string part0 = box.UnitFile("DATABASE/DBE01200.DEV"), part1 = box.UnitFile("DATABASE/DBE01201.DEV");
                string original = File.ReadAllText(part1);
                File.WriteAllText(part1, "changed");
                var old = new DateTime(2020, 1, 1);
                // Part 0 is back-dated. If its write time is the same after the sync, only the
                // changed part 1 was sent.
                File.SetLastWriteTime(part0, old);
                var form = Open(box);
                // Cell 0 is red because part 1 differs from the pack.
                Assert.Equal(Color.Red, Row(form, "DataGridDevice", "DBE012").Cells[0].Style.BackColor);

                box.Answer = text => DialogResult.No;
                Click(form, "ButtonSync");
                Assert.Equal("changed", File.ReadAllText(part1));

                box.Answer = text => DialogResult.Yes;
                Click(form, "ButtonSync");
                Assert.Equal(original, File.ReadAllText(part1));
                Assert.Equal(old, File.GetLastWriteTime(part0));
                Assert.Equal(Color.LightGreen, Row(form, "DataGridDevice", "DBE012").Cells[0].Style.BackColor);

                // A pack that can no longer be read: the sync says so and gives the screen back.
                File.WriteAllText(Path.Combine(StaticGlobals.DBDiffDir, "DBE012.pck"), "not a pack");
                box.Boxes.Clear();
                Click(form, "ButtonSync");
                Assert.Equal("The update failed or the file is not valid.", box.Boxes.Last());
                Assert.True(Sandbox.Field<Button>(form, "ButtonSync").Enabled && !StaticGlobals.progressForm.Visible);
                form.Dispose();
            }
        }

        /// <summary>A progress window that unplugs the unit once it has taken the last file from its drive.</summary>
        class UnplugAfterTheFiles : CommonResources.ProgressForm
        {
            public string Taken;
            protected override void WndProc(ref Message m)
            {
                // Clearing PWG_DEVICE unplugs the unit, but only on STOP and only once the part is
                // on the unit.
                if (m.Msg == 0x8001 && (int)m.WParam == (int)PROGRESS_MESSAGE.STOP && File.Exists(Taken)) Environment.SetEnvironmentVariable("PWG_DEVICE", null);
                base.WndProc(ref m);
            }
        }

        /// <summary>The screen opened with DBM197.pck on disk: one part, of a protocol sent through the unit's drive.</summary>
        static DBDiffSync OpenWithMassStoragePack(Sandbox box, byte[] part)
        {
            return Open(box, () =>
            {
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    zip.AddEntry("DBM19700.DEV", part);
                    zip.Save(Path.Combine(StaticGlobals.DBDiffDir, "DBM197.pck"));
                }
            });
        }

        [Fact]
        public void MassStoragePackGoesThroughTheUnitsDrive()
        {
            using (var box = new Sandbox())
            {
                byte[] part = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
                var form = OpenWithMassStoragePack(box, part);
                Select(form, "DataGridFiles", "DBM197");
                Click(form, "ButtonAdd"); // about 31 s: the program waits on the unit by design
                Assert.Equal(part, File.ReadAllBytes(box.UnitFile("DATABASE/DBM19700.DEV")));
                // The protocol value 197 comes from the pack name DBM197.
                Assert.Equal("197", box.UnitValue("Protocol"));
                // The drive folder is gone once the transfer ends.
                Assert.False(Directory.Exists(Path.Combine(box.Unit, "drive")));
                Assert.Contains("DownloadFile Ok!", box.ServiceLog);
                Assert.Contains("DBM197", Names(form, "DataGridDevice"));
                // The connection check in the main window runs again after the transfer.
                Assert.True(Sandbox.Field<Timer>(form.MdiParent, "CheckDevicesConnection").Enabled);
                form.Dispose();
            }
        }

        [Fact]
        public void MassStorageGivesUpWhenTheUnitDoesNotComeBack()
        {
            using (var box = new Sandbox())
            {
                var form = OpenWithMassStoragePack(box, new byte[300]);
                var progress = StaticGlobals.progressForm;
                // This replaces the shared static window and is restored in finally, so later
                // tests get the usual one back.
                StaticGlobals.progressForm = new UnplugAfterTheFiles { Taken = box.UnitFile("DATABASE/DBM19700.DEV") };
                // 180 ticks × 10 ms is about 1.8 s.
                Sandbox.Field<Timer>(form, "ProgressTimer").Interval = 10; // the 180 ticks pass in seconds
                try
                {
                    Select(form, "DataGridFiles", "DBM197");
                    Click(form, "ButtonAdd"); // about 31 s, as above
                }
                finally { StaticGlobals.progressForm = progress; }
                // After giving up, the screen asks for a restart, logs the timeout to the service,
                // and gives back both the button and the connection check.
                Assert.Contains(StaticGlobals.LOC.GetString("IDS_RESTART_HID_KO_RESTART_APP"), box.Boxes);
                Assert.Contains("tout copy file", box.ServiceLog);
                Assert.True(Sandbox.Field<Button>(form, "ButtonAdd").Enabled);
                Assert.True(Sandbox.Field<Timer>(form.MdiParent, "CheckDevicesConnection").Enabled);
                form.Dispose();
            }
        }
    }
}
