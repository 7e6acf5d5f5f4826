using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CommonComponents;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    /// <summary>
    /// Menu screens are opened through the same selection handler the tree uses, inside a shown
    /// main window on an identified unit.
    /// </summary>
    public class MenuScreenTests
    {
        /// <summary>The main window on an identified unit, its menu with the nodes the detection adds.</summary>
        static MainForm Main(Sandbox box, out TreeMenu tree)
        {
            var main = box.Main();
            main.Show(); // its screens show only in a shown window
            Application.DoEvents();
            box.Identified(main);
            // First throws unless some vehicle entry's VehicleType equals the master device's
            // Contracts, so the unit in the sandbox must carry a matching value.
            StaticGlobals.s_VEHICLE_INFO vInfo = StaticGlobals.VehicleInfo.First(x => x.VehicleType == StaticGlobals.masterDevice.Info.Contracts);
            tree = Sandbox.Field<TreeMenu>(main, "treeMenu");
            // The nodes are added only after Identified has run, so the detection cannot add them
            // a second time in this test.
            tree.AddNode(new TreeMenuNode(vInfo.NodeName, "Vehicles", vInfo.NodeIDS, 0, 3));
            tree.AddNode(new TreeMenuNode("Options", "ROOT", "IDS_OPTIONS", 0, 255));
            // Languages is added after Options because Options is its parent node.
            tree.AddNode(new TreeMenuNode("Languages", "Options", "IDS_LANGUAGES", 0, 3));
            return main;
        }

        /// <summary>The program's (internal) Properties.Settings.Default.</summary>
        static System.Configuration.ApplicationSettingsBase Settings
        {
            // Settings is internal to the program's assembly, so it is reached by reflection. A
            // renamed class makes GetType return null and this getter throw.
            get { return (System.Configuration.ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("LordeFen.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        static T Select<T>(MainForm main, TreeMenu tree, string node) where T : Form
        {
            // Find searches the whole tree, and Single fails the test if the node is missing or
            // present twice.
            Sandbox.Call(main, "treeViewMenu_AfterSelect", tree, new TreeViewEventArgs(tree.Nodes.Find(node, true).Single()));
            Application.DoEvents();
            // Last returns the most recently added child of that type, so a repeated selection
            // yields the newest screen.
            return main.MdiChildren.OfType<T>().Last();
        }

        [Fact]
        public void VehiclesShowsTheCustomListWhenThereIsOneElseTheDefault()
        {
            using (var box = new Sandbox())
            {
                TreeMenu tree;
                var main = Main(box, out tree);
                string dir = StaticGlobals.ProtocolsDir;
                // Only the default list exists for the first selection.
                File.Copy(Path.Combine(box.Service, "files", "Protocol", "Vehicles_CAR.vhl"), Path.Combine(dir, "Vehicles_CAR.vhl"));

                var screen = Select<AvailableVehiclesForm.AvailableVehiclesForm>(main, tree, "VehiclesCars");
                Assert.Equal(dir + @"\Vehicles_CAR.vhl", screen.VehiclesFileName);
                Assert.Equal(new[] { "Golf", "A4", "Punto" }, screen.listVehicles.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

                // The custom file is written after the first selection. The second selection must
                // pick it up, so the list is read on each opening. Index 1 of each row is the
                // second semicolon field, here "Punto".
                File.WriteAllText(Path.Combine(dir, "Vehicles_CAR_custom.vhl"), "Fiat;Punto;Punto 1.3 JTD;199A3;75;MJD6F3;1039S00000;DBE012;;;;P001\n");
                screen = Select<AvailableVehiclesForm.AvailableVehiclesForm>(main, tree, "VehiclesCars");
                Assert.Equal(dir + @"\Vehicles_CAR_custom.vhl", screen.VehiclesFileName);
                Assert.Equal(new[] { "Punto" }, screen.listVehicles.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.Same(main, screen.MdiParent);
                main.Dispose();
            }
        }

        [Fact]
        public void ChoosingALanguageSavesItSetsItAndTranslatesTheMainWindow()
        {
            using (var box = new Sandbox())
            {
                TreeMenu tree;
                var main = Main(box, out tree);
                try
                {
                    var screen = Select<LanguagesForm>(main, tree, "Languages");
                    var status = Sandbox.Field<ToolStripStatusLabel>(main, "toolStripStatusLabel");
                    var info = Sandbox.Field<Control>(main, "textBoxDeviceInfo");
                    // The status and info texts are cleared so the asserts below prove the
                    // language change rewrote them.
                    status.Text = info.Text = "";

                    ((RadioButton)screen.Controls.Find("it-IT", true).Single()).Checked = true;
                    Assert.Equal("it-IT", Settings["LastLanguage"]);
                    Assert.Equal("it-IT", Thread.CurrentThread.CurrentUICulture.Name);
                    Assert.Equal("Ready", status.Text);
                    Assert.Contains("0000300001234567", info.Text);
                }
                finally
                {
                    // The setting is saved to the user's configuration, so it is put back even
                    // when an assert fails. Otherwise later tests would start in Italian.
                    Settings["LastLanguage"] = "en-US";
                    Settings.Save();
                    StaticGlobals.SetLanguage("en-US");
                    main.Dispose();
                }
            }
        }
    }
}
