// Stand-in for the translation library (TRANSLATE, Interface, ResManagerWrapper): texts come from
// the program's own Properties/Resources and Properties/treeMenu resources; boxes are plain
// message boxes.
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace Interface
{
    /// <summary>What the unit, the service and the template library translate their texts with.</summary>
    public interface ITranslate
    {
        string GetString(string ids, params object[] args);
    }
}

namespace ResManagerWrapper
{
    /// <summary>Looks a key up in the program's resource tables, in the current UI culture.</summary>
    public static class ResManager
    {
        static ResourceManager[] managers;

        public static string Lookup(string ids)
        {
            if (managers == null)
            {
                var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetType("LordeFen.Properties.Resources") != null);
                if (asm == null) return null;
                managers = new[] { new ResourceManager("LordeFen.Properties.Resources", asm), new ResourceManager("LordeFen.Properties.treeMenu", asm) };
            }
            foreach (var m in managers)
            {
                try
                {
                    string s = m.GetString(ids, CultureInfo.CurrentUICulture);
                    if (s != null) return s;
                }
                catch (MissingManifestResourceException) { }
                catch (InvalidOperationException) { }
            }
            return null;
        }
    }
}

namespace TRANSLATE
{
    public class Translate : Interface.ITranslate
    {
        public delegate string translateRule(string ids);

        translateRule rule;

        /// <summary>Set only by a test's own call: answers the boxes instead of the user.</summary>
        public static Func<string, DialogResult> Answer;

        public void SetRule(translateRule r) { rule = r; }

        /// <summary>The text of a key, formatted with args when given; an unknown key comes back unchanged.</summary>
        public string GetString(string ids, params object[] args)
        {
            if (string.IsNullOrEmpty(ids)) return ids ?? "";
            string text = (rule != null ? rule(ids) : ResManagerWrapper.ResManager.Lookup(ids)) ?? ids;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }

        DialogResult Box(string ids, object[] args, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            string text = GetString(ids, args);
            if (Answer != null) return Answer(text);
            return MessageBox.Show(text, Application.ProductName, buttons, icon);
        }

        public DialogResult ErrorMessage(string ids, params object[] args) { return Box(ids, args, MessageBoxButtons.OK, MessageBoxIcon.Error); }
        public DialogResult WarningMessage(string ids, params object[] args) { return Box(ids, args, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        public DialogResult WaitMessage(string ids, params object[] args) { return Box(ids, args, MessageBoxButtons.OK, MessageBoxIcon.Information); }
        public DialogResult QuestionMessage(string ids, params object[] args) { return Box(ids, args, MessageBoxButtons.YesNo, MessageBoxIcon.Question); }
    }
}
