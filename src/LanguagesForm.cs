using System;
using System.Drawing;
using System.Windows.Forms;
using PWGGlobals;

namespace LordeFen
{
    /// <summary>
    /// Options > Languages: one flag per language, the current one checked. Choosing one saves it
    /// for the next start, sets it and lets the main window translate again.
    /// </summary>
    public class LanguagesForm : Form
    {
        public LanguagesForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            var title = new Label { Text = StaticGlobals.LOC.GetString("IDS_LANGUAGES"), Dock = DockStyle.Top, Height = 32, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold) };
            StaticGlobals.SetTheme(new System.Collections.Generic.List<StaticGlobals.s_PANEL> { new StaticGlobals.s_PANEL(this, title) });
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20) };
            AddLanguage(panel, "English", "en-US", Properties.Resources.bandiera_enu);
            AddLanguage(panel, "Italiano", "it-IT", Properties.Resources.bandiera_ita);
            AddLanguage(panel, "Deutsch", "de-DE", Properties.Resources.bandiera_deu);
            // The panel is added before the title because WinForms docks the last added control
            // first, so the title takes the top strip and the Fill panel gets the rest.
            Controls.Add(panel);
            Controls.Add(title);
        }

        private void AddLanguage(Control panel, string name, string culture, Image flag)
        {
            var button = new RadioButton { Text = name, Image = flag, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, AutoSize = true, Name = culture };
            // This is set before the handler is attached, so opening the screen checks the saved
            // language without saving or setting it again.
            button.Checked = Properties.Settings.Default.LastLanguage.Equals(culture, StringComparison.OrdinalIgnoreCase);
            // Checking one button unchecks the other, which also raises CheckedChanged, so only
            // the newly checked one acts.
            button.CheckedChanged += (s, e) => { if (button.Checked) ChooseLanguage(culture); };
            panel.Controls.Add(button);
        }

        public void ChooseLanguage(string culture)
        {
            Properties.Settings.Default.LastLanguage = culture;
            Properties.Settings.Default.Save();
            StaticGlobals.SetLanguage(culture);
            // Under any other parent the choice is saved and set, but nothing is translated again.
            if (MdiParent is MainForm) ((MainForm)MdiParent).translateCallBack();
        }
    }
}
