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
                Assert.Equal(7, Tree(form).Nodes["Device"].Nodes.Count);

                // The first try takes the pending configuration, writes it and reboots the unit.
                Sandbox.Call(form, "timerDetectUser_Tick", null, EventArgs.Empty);
                Assert.Equal("70", box.UnitValue("Brightness"));
                Assert.False(File.Exists(Path.Combine(box.Service, "cfg", "0000300001234567.cfg")));

                // The next one identifies it and starts the update search.
                Sandbox.Call(form, "timerDetectUser_Tick", null, EventArgs.Empty);
                var worker = Sandbox.Field<System.ComponentModel.BackgroundWorker>(form, "DownloadUpdates");
                Sandbox.Pump(() => !worker.IsBusy && Sandbox.Field<Timer>(form, "CheckDevicesConnection").Enabled);
                Assert.Contains("0000300001234567", Sandbox.Field<Control>(form, "textBoxDeviceInfo").Text);
                Assert.True(Has(form, "ExtraManageFile") && Has(form, "DataLogging") && Has(form, "VehiclesCars") && Has(form, "Languages"));
                Assert.Contains("Connected to", File.ReadAllText(Path.Combine(box.Unit, "log.txt")));
                Assert.Contains("UploadSwFmwStatistics", box.ServiceLog);
                Assert.Contains(box.Boxes, b => b.Contains("Skip"));
                form.Dispose();
            }
        }
    }
}
