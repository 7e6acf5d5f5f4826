using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PWGGlobals;
using Xunit;

namespace LordeFen.Tests
{
    public class TemplateTests
    {
        /// <summary>
        /// The same password reads the sample archive and zips its edited copies.
        /// </summary>
        const string Password = "<template-archive-password>"; // UpgradeForm.TEMPLATE_PASSWORD as written

        /// <summary>The Update Template screen on an identified unit, its template chosen as Browse would.</summary>
        static UpgradeForm Screen(Sandbox box, string template)
        {
            // The identified main window is the parent, and it is disposed through MdiParent at
            // the end of each test.
            var form = new UpgradeForm { MdiParent = box.Identified() };
            Sandbox.Call(form, "UpgradeForm_Shown", form, EventArgs.Empty);
            Choose(form, template);
            return form;
        }

        static void Choose(UpgradeForm form, string template)
        {
            Sandbox.AnswerFileDialog(template);
            Sandbox.Call(form, "buttonBrowseTemplate_Click", null, EventArgs.Empty);
        }

        /// <summary>The sample archive's entries, changed by edit, zipped again with the same password.</summary>
        static string Archive(Sandbox box, string name, Action<System.Collections.Generic.Dictionary<string, byte[]>> edit)
        {
            var entries = new System.Collections.Generic.Dictionary<string, byte[]>();
            using (var zip = Ionic.Zip.ZipFile.Read(Path.Combine(box.Root, "template", "Sample.SLT")))
                foreach (var e in zip.Entries)
                {
                    var data = new MemoryStream();
                    e.ExtractWithPassword(data, Password);
                    // Entries are keyed by file name so edit can replace, add or remove them.
                    entries[e.FileName] = data.ToArray();
                }
            edit(entries);
            string file = Path.Combine(box.Root, "template", name);
            // Re-zipping with the same password leaves the edit as the only difference from the
            // sample.
            using (var zip = new Ionic.Zip.ZipFile { Password = Password })
            {
                foreach (var e in entries) zip.AddEntry(e.Key, e.Value);
                zip.Save(file);
            }
            return file;
        }

        /// <summary>
        /// This assumes the entry is UTF-8 text.
        /// </summary>
        static byte[] Replace(byte[] text, string from, string to) { return System.Text.Encoding.UTF8.GetBytes(System.Text.Encoding.UTF8.GetString(text).Replace(from, to)); }

        /// <summary>Everything the unit holds: device.ini and each file with its content.</summary>
        static string UnitState(Sandbox box)
        {
            // Files are sorted so the result is stable. Any write to device.ini or to any file
            // changes the string.
            return File.ReadAllText(Path.Combine(box.Unit, "device.ini")) + string.Join("|", Directory.GetFiles(Path.Combine(box.Unit, "fs"), "*", SearchOption.AllDirectories)
                .OrderBy(f => f).Select(f => f + ":" + Convert.ToBase64String(File.ReadAllBytes(f))));
        }

        [Fact]
        public void StartWritesTheTemplateOnTheUnitAndSignsIt()
        {
            using (var box = new Sandbox())
            {
                var form = Screen(box, Path.Combine(box.Root, "template", "Sample.SLT"));
                Sandbox.Call(form, "buttonStart_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Update the unit with the selected template?", "Update completed." }, box.Boxes);
                foreach (string f in new[] { @"GRAPHICS/Logo.bmp", @"LANGUAGE/Languages.lng", @"DATALOG/DataLogging.dlg", @"PROTOCOL/Vehicles_CAR.vhl", @"Data/Sign.dat" })
                    Assert.True(File.Exists(box.UnitFile(f)), f);
                // These values are taken from the template and written into device.ini.
                Assert.Equal(new[] { "80", "EDC15C7", "Sample Reseller", "ENU", "0" },
                    new[] { "Brightness", "EcuName", "Reseller", "StartupLanguage", "LanguageIndex" }.Select(box.UnitValue));
                Assert.Contains("UploadTemplateName", box.ServiceLog);
                Assert.Contains("Sample.TPL", box.ServiceLog);
                // The temporary extraction folder must be gone after the update.
                Assert.False(Directory.Exists(Path.Combine(box.App, "Update", "tmp")));
                Assert.True(Sandbox.Field<Button>(form, "buttonStart").Enabled);
                form.MdiParent.Dispose();
            }
        }

        [Fact]
        public void StartRefusesWhatItCannotUseAndLeavesTheUnitAlone()
        {
            using (var box = new Sandbox())
            {
                // The variants are: another vehicle group, two TPL entries, no TPL entry, and a
                // file that is not an archive.
                string bike = Archive(box, "Bike.SLT", e => e["Sample.TPL"] = Replace(e["Sample.TPL"], ">CAR<", ">BIKE<"));
                string twoTpl = Archive(box, "Two.SLT", e => e["Other.TPL"] = e["Sample.TPL"]);
                string noTpl = Archive(box, "None.SLT", e => e.Remove("Sample.TPL"));
                string notZip = Path.Combine(box.Root, "template", "Text.SLT");
                File.WriteAllText(notZip, "not an archive");
                var form = Screen(box, bike);
                string before = UnitState(box);

                box.Answer = text => DialogResult.No; // not confirmed: nothing is done
                Sandbox.Call(form, "buttonStart_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "Update the unit with the selected template?" }, box.Boxes);

                box.Answer = text => DialogResult.Yes;
                // Boxes are cleared so Last refers to this run.
                box.Boxes.Clear();
                Sandbox.Call(form, "buttonStart_Click", null, EventArgs.Empty);
                Assert.Equal("The template is for a different vehicle group than the unit.", box.Boxes.Last());

                foreach (string wrong in new[] { noTpl, twoTpl, notZip })
                {
                    box.Boxes.Clear();
                    Choose(form, wrong);
                    Sandbox.Call(form, "buttonStart_Click", null, EventArgs.Empty);
                    Assert.Equal("The update failed or the file is not valid.", box.Boxes.Last());
                    // After each failure the screen must be usable again and the progress window
                    // hidden.
                    Assert.True(Sandbox.Field<Button>(form, "buttonStart").Enabled && !StaticGlobals.progressForm.Visible);
                }
                // None of the refused runs may change the unit or report a template to the
                // service.
                Assert.Equal(before, UnitState(box));
                Assert.DoesNotContain("UploadTemplateName", box.ServiceLog);

                // A refused archive leaves nothing behind that spoils the next, good one.
                box.Boxes.Clear();
                Choose(form, Path.Combine(box.Root, "template", "Sample.SLT"));
                Sandbox.Call(form, "buttonStart_Click", null, EventArgs.Empty);
                Assert.Equal("Update completed.", box.Boxes.Last());
                form.MdiParent.Dispose();
            }
        }
    }
}
