// Stand-in for the AvailableVehiclesForm library screen: lists the vehicles of one list file.
using System;
using System.Drawing;
using System.Windows.Forms;
using PWGVEHICLELIST;

namespace AvailableVehiclesForm
{
    public class AvailableVehiclesForm : Form
    {
        public Label labelTitle = new Label { Dock = DockStyle.Top, Height = 32, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold) };
        public ListView listVehicles = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        public string TitleIDS { get; set; }
        public string VehiclesFileName { get; set; }
        Interface.ITranslate loc;

        /// <summary>editable: whether the user may change the list; this screen only shows it.</summary>
        public AvailableVehiclesForm(bool editable)
        {
            Dock = DockStyle.Fill;
            FormBorderStyle = FormBorderStyle.None;
            foreach (string c in new[] { "Brand", "Model", "Description", "Engine", "HP", "ECU", "ECU version" }) listVehicles.Columns.Add(c, 100);
            Controls.Add(listVehicles);
            Controls.Add(labelTitle);
        }

        public void SetTranslate(Interface.ITranslate t) { loc = t; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            labelTitle.Text = loc != null ? loc.GetString(TitleIDS) : TitleIDS;
            var file = new s_VEHICLE_FILE("");
            new PWGVehicleList().LoadFromFile(VehiclesFileName, ref file);
            foreach (var v in file.Vehicles) listVehicles.Items.Add(new ListViewItem(new[] { v.Brand, v.Model, v.ModelDesc, v.Engine, v.HP, v.ECUModel, v.ECUVersion }));
        }
    }
}
