/*
 * Lets the user pick a .SLT template archive and apply it to the connected master device. Browsing
 * stores the path and enables Start. Start unpacks every archive entry into a tmp folder under
 * StaticGlobals.UpdateDir, requires exactly one .TPL file there, loads it and checks its vehicle
 * group against the connected master's group. UpgradeTemplate then sends the template parts in a
 * fixed order. Success writes a signature, records the template name through the service and
 * removes the folder, and every outcome ends with the controls and tree menu restored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Interface;
using CommonResources;
using Ionic.Zip;
using CommonResources.TemplateStructures;

using PWGGlobals;

namespace LordeFen
{
    public partial class UpgradeForm : Form
	{
		private const string TEMPLATE_PASSWORD = "<template-archive-password>";
		/// <summary>
		/// Message number that ProgressMessageTest sends to the progress window's handle; it lies
		/// in the Windows application-defined range that starts at 0x8000.
		/// </summary>
		private const uint WM_PROGRESS_MESSAGE = 0x8001;

		public UpgradeForm()
        {
			InitializeComponent();
        }

		/// <summary>
		/// Runs when the form is shown: it fills the host, applies the theme, points PWGIII's
		/// progress messages at the shared progress window and leaves Start disabled until a
		/// template is chosen.
		/// </summary>
		private void UpgradeForm_Shown(object sender, EventArgs e)
		{
			Dock = DockStyle.Fill;

			StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL>
			{
				new StaticGlobals.s_PANEL(this, labelTitle)
			});

			// Set main form handle to show ProgressForm messages correctly
			StaticGlobals.PWGIII.SetMessageHandle(StaticGlobals.progressForm.Handle);
			buttonStart.Enabled = false;
		}
	
		/// <summary>
		/// Full path of the chosen archive, which stays empty until a browse succeeds; Start stays
		/// disabled until then.
		/// </summary>
		string templateFileName = "";

		private void buttonBrowseTemplate_Click(object sender, EventArgs e)
		{
			OpenFileDialog openTemplate = new OpenFileDialog();

			openTemplate.DefaultExt = "SLT";
			openTemplate.Filter = "Template files (*.SLT)|*.SLT";

			if (!openTemplate.ShowDialog().Equals(DialogResult.OK)) return;

			templateFileName = openTemplate.FileName;
			// The text box shows a shortened name, while the full path stays in templateFileName
			// for the upgrade.
			textBoxTemplateName.Text = StaticGlobals.Common.FileNameEllipsis(templateFileName);
			buttonStart.Enabled = true;
		}

		private void buttonStart_Click(object sender, EventArgs e)
		{
			// Holds the last error code; a negative value from extraction means an entry could not
			// be read.
			int xError = 0;
			// Declared outside the try so that the catch can dispose an archive left open by an
			// exception.
			ZipFile ZIP = null;
			try
			{
				// Confirm upgrade request
				if (StaticGlobals.LOC.QuestionMessage("IDS_CONFIRM_UPGRADE") != DialogResult.Yes) return;

				// Disable controls
				buttonBrowseTemplate.Enabled = false;
				buttonStart.Enabled = false;
				StaticGlobals.DisableTreeMenu();
				StaticGlobals.progressForm.Show();

				// Upgrade procedure
				StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_UPGRADING_DEVICE"));

				// Read Zip Archive
				MemoryStream MS;
				ZIP = new ZipFile(templateFileName);
				// Set before any entry is read, so that encrypted entries can be extracted.
				ZIP.Password = TEMPLATE_PASSWORD;

				// Extract Files
				StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_EXTRACTING_DATA"));

				string _DIR = StaticGlobals.UpdateDir + @"\tmp";
				// What a refused archive left behind would count as more .TPL files.
				StaticGlobals.Common.DeleteDirectory(_DIR, true);
				Directory.CreateDirectory(_DIR);

				bool extracted = true;
				foreach (ZipEntry E in ZIP.Entries)
				{
					MS = new MemoryStream();
					xError = StaticGlobals.Common.ExtractZipEntry(ZIP, E.FileName, MS);
					if (xError < 0)
					{
						extracted = false;
						break;
					}

					// Only the file-name part of each entry is kept, so entries from subfolders
					// land flat in _DIR, and when two entries share a name the later one's
					// contents remain.
					using (FileStream FS = new FileStream(_DIR + @"\" + Path.GetFileName(E.FileName), FileMode.Create, FileAccess.Write))
					{
						MS.WriteTo(FS);
					}
				}

				// Close ZIP Archive
				ZIP.Dispose();

				// Starts as the generic failure text. Each path that has already told the user, or
				// has succeeded, sets it to null. Only a failed extraction, a .TPL count other
				// than one, or a nonzero UpgradeTemplate code reaches the error box below.
				string errorMessage = "IDS_UPGRADE_WRONG";
				if (extracted)
				{
					string[] xFilePath = Directory.GetFiles(_DIR, "*.TPL");
					// Zero .TPL files, or two or more, fall through to the generic error.
					if (xFilePath.Length == 1)
					{
						// Update message
						StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_UPGRADING_DEVICE"));

						string fileName = xFilePath[0];
						PWGTEMPLATE.s_TEMPLATE template = new PWGTEMPLATE.s_TEMPLATE("");
						StaticGlobals.PWGTemplate.LoadFromXML(fileName, ref template);
						string ConnectedMaster = StaticGlobals.Common.GetEnumDescriptionFromValue(StaticGlobals.masterDevice.Info.Contracts);
						// Finds the first vehicle type whose description equals the master's
						// contract description and takes its group's default value. If no type
						// matches, First throws and the catch reports the failure.
						string TemplateGroup = StaticGlobals.Common.GetEnumDefaultValue(StaticGlobals.VehicleInfo.First(x => StaticGlobals.Common.GetEnumDescriptionFromValue(x.VehicleType).Equals(ConnectedMaster)).VehicleGroup);

						// Compared upper-cased, so a template group of truck matches TRUCK. On a
						// mismatch the folder is removed and only the warning is shown.
						if (template.VehicleGroup.ToUpper() != TemplateGroup.ToUpper())
						{
							StaticGlobals.LOC.WarningMessage("IDS_WRONG_GROUP");
							StaticGlobals.Common.DeleteDirectory(_DIR, true);
							errorMessage = null;
						}
						else
						{
							// Works on the still-extracted folder, which is deleted only after
							// this returns 0. On failure the files stay and the device's error
							// text is shown.
							xError = UpgradeTemplate(_DIR, template);
							if (xError != 0)
							{
								errorMessage = StaticGlobals.PWGIII.ErrorText(xError);
							}
							else
							{
								// Delete temporary files
								StaticGlobals.Common.DeleteDirectory(_DIR, true);

								// Create signature file
								string signatureFileName = string.Empty;
								StaticGlobals.MakeSignature(0, ref signatureFileName);

								// Add template name to db
								StaticGlobals.PWGService.UploadTemplateName(StaticGlobals.masterDevice.Info.OwnerID, StaticGlobals.masterDevice.Info.SN, template.FileName);

								StaticGlobals.LOC.WaitMessage("IDS_UPGRADE_OK");
								errorMessage = null;
							}
						}
					}
				}

				if (errorMessage != null) StaticGlobals.LOC.ErrorMessage(errorMessage);

				StaticGlobals.progressForm.Hide();
				StaticGlobals.DisplayStatus("IDS_READY");

				// Enable controls
				buttonBrowseTemplate.Enabled = true;
				buttonStart.Enabled = true;
				StaticGlobals.ResetTreeMenu();

			}
			catch (Exception ex)
			{
				// Write log if there's some exception; the user is told, and the screen and menu
				// are given back.
				StaticGlobals.WriteSoftwareLog(ex);
				// Repeats the normal path's cleanup, because an exception can come from any step
				// after the controls were disabled.
				if (ZIP != null) ZIP.Dispose();
				StaticGlobals.LOC.ErrorMessage("IDS_UPGRADE_WRONG");
				StaticGlobals.progressForm.Hide();
				buttonBrowseTemplate.Enabled = true;
				buttonStart.Enabled = true;
				StaticGlobals.ResetTreeMenu();
			}
		}

		/// <summary>
		/// Applies the template parts in a fixed sequence and stops at the first step that returns
		/// nonzero, passing that code back; 0 means every step succeeded, ending with the vehicle
		/// list. Only the graphics, custom language, datalogging and vehicle list steps are given
		/// _DIR to read files from.
		/// </summary>
		private int UpgradeTemplate(string _DIR, PWGTEMPLATE.s_TEMPLATE template)
		{
			int xError;

			// Upgrade Template for Graphics
			xError = StaticGlobals.UpgradeTemplateGraphics(_DIR, template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Language
			xError = StaticGlobals.UpgradeTemplateLanguageIndex(template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Custom Languages
			xError = StaticGlobals.UpgradeTemplateCustomLanguages(_DIR, template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Datalogging
			xError = StaticGlobals.UpgradeTemplateCustomDatalogging(_DIR, template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Brightness
			xError = StaticGlobals.UpgradeTemplateBrightness(template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for ECU Name
			xError = StaticGlobals.UpgradeTemplateManagementEcu(template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Reseller Name
			xError = StaticGlobals.UpgradeTemplateReseller(template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Startup Language
			xError = StaticGlobals.UpgradeTemplateStartupLanguage(template, 0);
			if (xError != 0) return xError;

			// Upgrade Template for Vehicle List
			xError = StaticGlobals.UpgradeTemplateVehicleList(_DIR, template, 0, false);
			return xError;
		}

		private void ProgressMessageTest(CommonResources.PROGRESS_MESSAGE Code, int Value)
		{
			StaticGlobals.Common.SendMessage(StaticGlobals.progressForm.Handle, WM_PROGRESS_MESSAGE, (IntPtr)(int)Code, (IntPtr)Value);
		}

		/// <summary>
		/// The button does not use visual-style colours, so its look is set here: grey when
		/// disabled, and sky blue with black text when enabled, matching the designer's starting
		/// colours.
		/// </summary>
		private void buttonBrowseTemplate_EnabledChanged(object sender, EventArgs e)
		{
			if (!buttonBrowseTemplate.Enabled)
			{
				buttonBrowseTemplate.BackColor = Color.Gainsboro;
				buttonBrowseTemplate.ForeColor = Color.Silver;
			}
			else
			{
				buttonBrowseTemplate.BackColor = Color.LightSkyBlue;
				buttonBrowseTemplate.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Same colour switch for Start, which the upgrade flow turns off and on when browsing,
		/// running and finishing.
		/// </summary>
		private void buttonStart_EnabledChanged(object sender, EventArgs e)
		{
			if (!buttonStart.Enabled)
			{
				buttonStart.BackColor = Color.Gainsboro;
				buttonStart.ForeColor = Color.Silver;
			}
			else
			{
				buttonStart.BackColor = Color.LightSkyBlue;
				buttonStart.ForeColor = Color.Black;
			}
		}
	}
}
