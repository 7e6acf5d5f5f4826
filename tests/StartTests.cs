using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonComponents;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    public class StartTests
    {
        static TreeMenu Tree(MainForm form) { return Sandbox.Field<TreeMenu>(form, "treeMenu"); }
        static bool Has(MainForm form, string node) { return Tree(form).Nodes.Find(node, true).Length > 0; }

        [Fact]
        public void StartShowsTheMenuAndDetectionIdentifiesTheUnit()
        {
            using (var box = new Sandbox())
            {
                box.Answer = text => DialogResult.Yes; // skip the updates
                var form = box.Main();
                Assert.Equal("Ready", Sandbox.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel").Text);
                Assert.Equal(new[] { "Device", "Vehicles" }, Tree(form).Nodes.Cast<TreeNode>().Select(n => n.Name));
                // Device has seven children before any unit is identified.
                Assert.Equal(7, Tree(form).Nodes["Device"].Nodes.Count);

                // The first try takes the pending configuration, writes it and reboots the unit.
                Sandbox.Call(form, "timerDetectUser_Tick", null, EventArgs.Empty);
                // The brightness comes from the pending configuration. Its file is removed once it
                // has been written.
                Assert.Equal("70", box.UnitValue("Brightness"));
                Assert.False(File.Exists(Path.Combine(box.Service, "cfg", "0000300001234567.cfg")));

                // The next one identifies it and starts the update search.
                Sandbox.Call(form, "timerDetectUser_Tick", null, EventArgs.Empty);
                var worker = Sandbox.Field<System.ComponentModel.BackgroundWorker>(form, "DownloadUpdates");
                // Identification finishes asynchronously, so the test waits until the update
                // search is done and the connection watch is on.
                Sandbox.Pump(() => !worker.IsBusy && Sandbox.Field<Timer>(form, "CheckDevicesConnection").Enabled);
                Assert.Contains("0000300001234567", Sandbox.Field<Control>(form, "textBoxDeviceInfo").Text);
                Assert.True(Has(form, "ExtraManageFile") && Has(form, "DataLogging") && Has(form, "VehiclesCars") && Has(form, "Languages"));
                Assert.Contains("Connected to", File.ReadAllText(Path.Combine(box.Unit, "log.txt")));
                Assert.Contains("UploadSwFmwStatistics", box.ServiceLog);
                // The skip question is told apart only by containing "Skip". The Yes answer above
                // takes it.
                Assert.Contains(box.Boxes, b => b.Contains("Skip"));
                form.Dispose();
            }
        }

        static void Detect(MainForm form)
        {
            Sandbox.Call(form, "timerDetectUser_Tick", null, EventArgs.Empty);
        }

        [Fact]
        public void DetectionRetriesWithoutAUnitAndRefusesAUnitThatIsNotAMaster()
        {
            using (var box = new Sandbox())
            {
                var form = box.Main();
                var timer = Sandbox.Field<Timer>(form, "timerDetectUser");
                // The device path points to nowhere, so no unit is found. The timer stays on to
                // retry, and the progress window stays visible.
                Environment.SetEnvironmentVariable("PWG_DEVICE", box.Unit + ".missing");
                Detect(form);
                Assert.True(timer.Enabled);
                Assert.True(StaticGlobals.progressForm.Visible);
                Assert.False(File.Exists(Path.Combine(box.Unit, "log.txt")));

                Environment.SetEnvironmentVariable("PWG_DEVICE", box.Unit);
                // A Slave unit is refused silently: no box, no log and no extra menu nodes.
                PWGCOMMAND.PWGIIIDevice.SetValue("Type", "Slave");
                Detect(form);
                Assert.True(timer.Enabled);
                Assert.False(Has(form, "Options"));
                Assert.False(File.Exists(Path.Combine(box.Unit, "log.txt")));
                Assert.Empty(box.Boxes);
                form.Dispose();
            }
        }

        [Fact]
        public void AUnitTakenAwayDisablesTheMenuAndComingBackRestoresItOnce()
        {
            using (var box = new Sandbox())
            {
                box.Answer = text => DialogResult.Yes;
                var form = box.Main();
                // The first tick writes the pending configuration and the second identifies the
                // unit, as in the start test.
                Detect(form);
                Detect(form);
                var worker = Sandbox.Field<System.ComponentModel.BackgroundWorker>(form, "DownloadUpdates");
                var watch = Sandbox.Field<Timer>(form, "CheckDevicesConnection");
                Sandbox.Pump(() => !worker.IsBusy && watch.Enabled);
                Assert.Equal(1, Tree(form).GetEnableLevel());

                // Moving the folder makes the unit disappear for the connection check.
                Directory.Move(box.Unit, box.Unit + ".away");
                Sandbox.Call(form, "CheckDevicesConnection_Tick", null, EventArgs.Empty);
                Assert.Equal(0, Tree(form).GetEnableLevel());
                Assert.False(watch.Enabled);
                Assert.True(Sandbox.Field<Timer>(form, "timerDetectUser").Enabled);

                Directory.Move(box.Unit + ".away", box.Unit);
                int boxes = box.Boxes.Count;
                Detect(form);
                Assert.False(worker.IsBusy);
                Assert.Equal(boxes, box.Boxes.Count); // no second skip question, no second search
                Assert.Equal(1, Tree(form).GetEnableLevel());
                Assert.True(watch.Enabled);
                // Reconnecting must not add the detection's nodes a second time.
                Assert.Single(Tree(form).Nodes.Find("Languages", true));
                Assert.Single(Tree(form).Nodes.Find("ExtraManageFile", true));
                form.Dispose();
            }
        }

        [Fact]
        public void AMissingProgramDataFolderIsACorruptedInstall()
        {
            using (var box = new Sandbox())
            {
                // Without ProgramData, the program reports a corrupted install and never starts
                // detection.
                Directory.Delete(Path.Combine(box.App, "ProgramData"), true);
                var form = box.Main();
                Assert.Equal(new[] { StaticGlobals.LOC.GetString("IDS_CORRUPTED") }, box.Boxes);
                Assert.False(Sandbox.Field<Timer>(form, "timerDetectUser").Enabled);
                form.Dispose();
            }
        }

        [Fact]
        public void ADebuggerIsReportedToTheServiceOnlyWhileOneIsAttached()
        {
            using (var box = new Sandbox())
            {
                var form = box.Main();
                Sandbox.Call(form, "CheckDbg_Tick", null, EventArgs.Empty);
                Assert.DoesNotContain("Sfbk", box.ServiceLog);

                // This test needs strace on the path and a Linux /proc. The tracer attaches to
                // this test's own process.
                var tracer = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("strace", "-o /dev/null -p " + System.Diagnostics.Process.GetCurrentProcess().Id) { UseShellExecute = false });
                try
                {
                    // It waits until the kernel reports this tracer's id in TracerPid before
                    // ticking.
                    Sandbox.Pump(() => File.ReadAllText("/proc/self/status").Contains("TracerPid:\t" + tracer.Id), 10);
                    Sandbox.Call(form, "CheckDbg_Tick", null, EventArgs.Empty);
                    Assert.Contains("Sfbk 0000300001234567 | ADB", box.ServiceLog);
                    // The timer is stopped after the first report.
                    Assert.False(Sandbox.Field<Timer>(form, "CheckDbg").Enabled);
                }
                finally
                {
                    // The tracer is killed and awaited even when an assert fails, so it never
                    // outlives the test.
                    tracer.Kill();
                    tracer.WaitForExit();
                }
                form.Dispose();
            }
        }
    }
}
