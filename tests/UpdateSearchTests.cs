using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonComponents;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    public class UpdateSearchTests
    {
        /// <summary>
        /// Ordinal order puts upper case first, so "P012.prt" sorts before "manager.mng"; the
        /// expected arrays are written in this order.
        /// </summary>
        static string[] Updates() { return Directory.GetFiles(StaticGlobals.UpdateDir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray(); }
        static string Data(string path) { return Path.Combine(StaticGlobals.WorkingDir, path); }
        /// <summary>
        /// Calls the private completion handler with no error and no cancellation. A result of 0
        /// counts as a successful search, and any other value as a failure.
        /// </summary>
        static void Complete(MainForm form, object result) { Sandbox.Call(form, "DownloadUpdates_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(result, null, false)); }
        static void Sh(string dir, string command)
        {
            // The command is wrapped in double quotes, so it must not contain any. Waiting for the
            // shell to exit ensures its file exists before the next step.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sh", "-c \"" + command + "\"") { WorkingDirectory = dir, UseShellExecute = false }).WaitForExit();
        }

        static byte Level(MainForm form) { return Sandbox.Field<TreeMenu>(form, "treeMenu").GetEnableLevel(); }

        [Fact]
        public void AnOfferedInstallerIsStartedAndEndsTheSearch()
        {
            using (var box = new Sandbox())
            {
                var form = box.Identified();
                string marker = Path.Combine(box.Root, "installed");
                string dir = Directory.CreateDirectory(Path.Combine(box.Service, "installers", "PWG3User")).FullName;
                // A shell script stands in as the installer and writes the marker when it runs. It
                // must be executable, or starting it fails.
                File.WriteAllText(Path.Combine(dir, "LordeFen.exe"), "#!/bin/sh\necho ok > '" + marker + "'\n");
                Sh(dir, "chmod +x LordeFen.exe");

                Assert.Equal(0, form.mySearchUpdates(null));
                // The installer runs apart from the search, so the test waits for the marker
                // rather than checking it right away.
                Sandbox.Pump(() => File.Exists(marker), 10);
                Assert.True(File.Exists(marker));
                Assert.Contains(box.Boxes, b => b.Contains("new version"));
                Assert.False(Directory.Exists(box.UnitFile("TEST"))); // the unit is left alone
                form.Dispose();
            }
        }

        [Fact]
        public void FirstSearchFetchesWhatIsNewAndCompletionPushesItUnlocksAndEnablesTheMenu()
        {
            using (var box = new Sandbox())
            {
                var form = box.Identified();
                Assert.Equal(0, form.mySearchUpdates(null));
                // P001 is on the unit with the same CRC, P099 is disabled by the owner's group.
                Assert.Equal(new[] { "Languages.lng", "P012.prt" }, Updates());
                Assert.True(File.Exists(box.UnitFile("TEST/T012.tst")));
                Assert.False(Directory.Exists(StaticGlobals.TestDir));
                Assert.True(File.Exists(Data("Protocol/Vehicles_CAR.vhl")) && File.Exists(Data("Language/Languages.lng")));
                Assert.False(File.Exists(Data("Protocol/Vehicles_BIKE.vhl")));

                Complete(form, 0);
                Assert.True(File.Exists(box.UnitFile("PROTOCOL/P012.prt")) && File.Exists(box.UnitFile("PROTOCOL/Languages.lng")));
                Assert.False(File.Exists(box.UnitFile("PROTOCOL/Vehicles_CAR.vhl")));
                Assert.Empty(Updates());
                Assert.True(File.Exists(box.UnitFile("Data/Sign.dat")));
                Assert.Contains("UploadFileSystemNandVersions", box.ServiceLog);
                Assert.Equal("0", box.UnitValue("Locked"));
                string custom = File.ReadAllText(Data("Protocol/Vehicles_CAR_custom.vhl"));
                Assert.Contains("P012", custom);
                Assert.DoesNotContain("P099", custom);
                Assert.Equal(1, Level(form));
                Assert.True(Sandbox.Field<Timer>(form, "CheckDevicesConnection").Enabled);

                // A second search finds everything up to date.
                var old = new DateTime(2000, 1, 1);
                // Back-dating both files means any rewrite would change their times. The asserts
                // below then prove that nothing was fetched again.
                File.SetLastWriteTime(Data("Protocol/Vehicles_CAR.vhl"), old);
                File.SetLastWriteTime(Data("Language/Languages.lng"), old);
                Assert.Equal(0, form.mySearchUpdates(null));
                Assert.Empty(Updates());
                Assert.Equal(old, File.GetLastWriteTime(Data("Protocol/Vehicles_CAR.vhl")));
                Assert.Equal(old, File.GetLastWriteTime(Data("Language/Languages.lng")));
                form.Dispose();
            }
        }

        [Fact]
        public void EachFileIsFetchedOnlyWhenTheRulesSaySo()
        {
            using (var box = new Sandbox())
            {
                var form = box.Identified();
                // A protocol held with another CRC, and a vehicle list with another MD5.
                File.WriteAllText(box.UnitFile("PROTOCOL/P001.prt"), "old");
                Directory.CreateDirectory(Data("Protocol"));
                File.WriteAllText(Data("Protocol/Vehicles_CAR.vhl"), "old");
                // A listed name that climbs out of ProgramData (a Linux file name holding backslashes).
                File.WriteAllText(Path.Combine(box.Service, "Vehicles_CAR.vhl"), "evil");
                // On Linux this is one file inside "files" whose name holds backslashes. It must
                // not be written outside ProgramData, as the App check below shows.
                Sh(Path.Combine(box.Service, "files"), "echo evil > '..\\\\Vehicles_CAR.vhl'");
                Assert.Equal(0, form.mySearchUpdates(null));
                Assert.Equal(new[] { "Languages.lng", "P001.prt", "P012.prt" }, Updates());
                Assert.Equal(File.ReadAllText(Path.Combine(box.Service, "files/Protocol/Vehicles_CAR.vhl")), File.ReadAllText(Data("Protocol/Vehicles_CAR.vhl")));
                Assert.False(File.Exists(Path.Combine(box.App, "Vehicles_CAR.vhl")));

                // Newer firmware on the service: everything but the other group's list and the disabled protocol.
                Directory.Delete(StaticGlobals.UpdateDir, true);
                Directory.CreateDirectory(StaticGlobals.UpdateDir);
                File.AppendAllText(Path.Combine(box.Service, "service.ini"), "\nFW=12B\n");
                File.WriteAllText(Path.Combine(box.Service, "files/manager.mng"), "12B");
                // The unit now holds the same protocols as the service. Their fetch here can only
                // come from the firmware change.
                File.WriteAllText(box.UnitFile("PROTOCOL/P012.prt"), File.ReadAllText(Path.Combine(box.Service, "files/Protocols/P012.prt")));
                File.WriteAllText(box.UnitFile("PROTOCOL/P001.prt"), File.ReadAllText(Path.Combine(box.Service, "files/Protocols/P001.prt")));
                Assert.Equal(0, form.mySearchUpdates(null));
                Assert.Equal(new[] { "Languages.lng", "P001.prt", "P012.prt", "manager.mng" }, Updates());
                Assert.False(File.Exists(Data("Protocol/Vehicles_BIKE.vhl")));

                // "Skip": no firmware, no protocols, no test protocols.
                Directory.Delete(StaticGlobals.UpdateDir, true);
                Directory.CreateDirectory(StaticGlobals.UpdateDir);
                // Removed so the check below shows that the skipped search did not recreate the
                // test protocols.
                Directory.Delete(box.UnitFile("TEST"), true);
                // The flag is private, so it is set through reflection.
                typeof(MainForm).GetField("skipFWUpdate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, true);
                Assert.Equal(0, form.mySearchUpdates(null));
                Assert.Empty(Updates());
                Assert.False(Directory.Exists(box.UnitFile("TEST")));
                form.Dispose();
            }
        }

        [Fact]
        public void AFailedPushKeepsTheFolderAndEnablesLevelTwo()
        {
            using (var box = new Sandbox())
            {
                var form = box.Identified();
                File.WriteAllText(Path.Combine(StaticGlobals.UpdateDir, "P012.prt"), "x");
                // A serial number that differs from the unit's makes the push fail.
                StaticGlobals.masterDevice.Info.SN = "another unit";
                Complete(form, 0);
                Assert.Equal(new[] { "P012.prt" }, Updates());
                Assert.False(File.Exists(box.UnitFile("PROTOCOL/P012.prt")));
                Assert.NotEqual("0", box.UnitValue("Locked"));
                Assert.Equal(2, Level(form));
                Assert.True(Sandbox.Field<Timer>(form, "CheckDevicesConnection").Enabled);

                // A failed search (other than no internet) also ends at level 2, without a push.
                StaticGlobals.masterDevice.Info.SN = box.UnitValue("SN");
                // Reset the menu so that level 2 can only come from this completion.
                StaticGlobals.DisableTreeMenu();
                Complete(form, 5);
                Assert.Equal(new[] { "P012.prt" }, Updates());
                Assert.Equal(2, Level(form));
                form.Dispose();
            }
        }
    }
}
