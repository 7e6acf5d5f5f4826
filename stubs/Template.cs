// Stand-in for the template library (CommonResources.TemplateStructures, PWGGlobals.TemplateStructures)
// and the nine template steps of PWGGlobals. A template (.SLT) is a password-protected zip holding
// one .TPL file and the files it names. The .TPL is XML, each field an element of its own name:
//   <Template><VehicleGroup>CAR</VehicleGroup><Graphics>Logo.bmp</Graphics><LanguageIndex>0</LanguageIndex>
//   <Language>Languages.lng</Language> (one per file) <Datalogging>DataLogging.dlg</Datalogging>
//   <Brightness>80</Brightness><EcuName>..</EcuName><Reseller>..</Reseller>
//   <StartupLanguage>ENU</StartupLanguage><VehicleList>Vehicles_CAR.vhl</VehicleList></Template>
// A missing or empty element leaves that step out.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CommonResources.TemplateStructures;
using PWGCOMMAND;
using PWGGlobals.TemplateStructures;
using PWGRESOURCES;

namespace CommonResources.TemplateStructures
{
    public class PWGTEMPLATE
    {
        public struct s_TEMPLATE
        {
            public string FileName, VehicleGroup, Graphics, LanguageIndex, Datalogging, Brightness, EcuName, Reseller, StartupLanguage, VehicleList;
            public string[] Languages;

            public s_TEMPLATE(string fileName)
            {
                FileName = fileName;
                VehicleGroup = Graphics = LanguageIndex = Datalogging = Brightness = EcuName = Reseller = StartupLanguage = VehicleList = "";
                Languages = new string[0];
            }
        }

        Interface.ITranslate loc;

        /// <summary>The base names of the unit's language and datalogging language files.</summary>
        public string DefaultLanguageFileName { get { return "Languages"; } }
        public string DefaultDataloggingLanguage { get { return "DataLogging"; } }

        public void SetTranslate(Interface.ITranslate t) { loc = t; }

        /// <summary>The text of a key through the translator set, else the text itself.</summary>
        public string Text(string ids) { return loc != null ? loc.GetString(ids) : ids; }

        /// <summary>Reads a .TPL file; 0, or 1 when it is missing or not a template.</summary>
        public int LoadFromXML(string file, ref s_TEMPLATE t)
        {
            var x = new XmlDocument();
            try { x.Load(file); }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException) { return 1; }
            XmlElement root = x.DocumentElement;
            if (root.Name != "Template") return 1;
            Func<string, string> v = n => root[n]?.InnerText.Trim() ?? "";
            t = new s_TEMPLATE(Path.GetFileName(file))
            {
                VehicleGroup = v("VehicleGroup"), Graphics = v("Graphics"), LanguageIndex = v("LanguageIndex"),
                Datalogging = v("Datalogging"), Brightness = v("Brightness"), EcuName = v("EcuName"), Reseller = v("Reseller"),
                StartupLanguage = v("StartupLanguage"), VehicleList = v("VehicleList"),
                Languages = root.SelectNodes("Language").Cast<XmlNode>().Select(n => n.InnerText.Trim()).Where(n => n != "").ToArray(),
            };
            return 0;
        }
    }
}

namespace PWGGlobals.TemplateStructures
{
    /// <summary>Where a template goes on the unit: its files into the unit's folders, its values into device.ini.</summary>
    public static class TemplateWriter
    {
        public const string Graphics = "GRAPHICS", Language = "LANGUAGE", Datalog = "DATALOG", Protocol = "PROTOCOL";

        static int Start(string message)
        {
            if (PWGIIIDevice.Folder == null) return (int)PWGIII_DEVICE_ERROR.ERR_DISCONNECTED;
            StaticGlobals.progressForm.SetMessage(StaticGlobals.PWGTemplate.Text(message));
            return 0;
        }

        /// <summary>Uploads the named files of the extracted template folder into a folder of the unit.</summary>
        public static int WriteFiles(string dir, string folder, int dev, string message, params string[] names)
        {
            names = names.Where(n => !string.IsNullOrEmpty(n)).Select(Path.GetFileName).ToArray();
            int err = names.Length == 0 ? 0 : Start(message);
            foreach (string n in names.Where(n => err == 0))
            {
                string f = Path.Combine(dir, n);
                if (!File.Exists(f)) return (int)PWGIII_DEVICE_ERROR.USB_FILE_NOT_EXIST;
                byte[] data = File.ReadAllBytes(f);
                err = StaticGlobals.PWGIII.UploadFile(dev, folder + "\\" + n, data, data.Length);
            }
            return err;
        }

        /// <summary>Sets a device.ini key of the unit.</summary>
        public static int WriteValue(string key, string value, string message)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            int err = Start(message);
            if (err == 0) PWGIIIDevice.SetValue(key, value);
            return err;
        }
    }
}

namespace PWGGlobals
{
    public partial class StaticGlobals
    {
        public static int UpgradeTemplateGraphics(string dir, PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteFiles(dir, TemplateWriter.Graphics, dev, "Writing the graphics", t.Graphics); }
        public static int UpgradeTemplateLanguageIndex(PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteValue("LanguageIndex", t.LanguageIndex, "Setting the languages"); }
        public static int UpgradeTemplateCustomLanguages(string dir, PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteFiles(dir, TemplateWriter.Language, dev, "Writing the languages", t.Languages); }
        public static int UpgradeTemplateCustomDatalogging(string dir, PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteFiles(dir, TemplateWriter.Datalog, dev, "Writing the datalogging language", t.Datalogging); }
        public static int UpgradeTemplateBrightness(PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteValue("Brightness", t.Brightness, "Setting the brightness"); }
        public static int UpgradeTemplateManagementEcu(PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteValue("EcuName", t.EcuName, "Setting the management ECU"); }
        public static int UpgradeTemplateReseller(PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteValue("Reseller", t.Reseller, "Setting the reseller"); }
        public static int UpgradeTemplateStartupLanguage(PWGTEMPLATE.s_TEMPLATE t, int dev) { return TemplateWriter.WriteValue("StartupLanguage", t.StartupLanguage, "Setting the startup language"); }

        /// <summary>Writes the template's vehicle list into PROTOCOL (the flag is not used by this stand-in).</summary>
        public static int UpgradeTemplateVehicleList(string dir, PWGTEMPLATE.s_TEMPLATE t, int dev, bool flag)
        {
            return TemplateWriter.WriteFiles(dir, TemplateWriter.Protocol, dev, "Writing the vehicle list", t.VehicleList);
        }
    }
}
