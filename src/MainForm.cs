/*
 * The main MDI window: it builds a tree menu of device, vehicle and option pages, opens one child
 * form per selected node, and drives the whole device session. A one-second detection timer
 * connects to and identifies the device, may push a configuration and reboot it, writes logs, adds
 * menu nodes and starts a background worker. That worker downloads the updater, installer, test
 * protocols and update files; its completion handler upgrades and unlocks the device and then
 * enables the menu. A second timer polls the connection; on loss it hides the pages, disables the
 * menu and re-arms detection with SkipUpdate set, so the next pass skips the update stage. A third
 * timer exits the process when a debugger is attached, and shared state lives in StaticGlobals and
 * the fields at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PWGCOMMAND;
using MD5COMPUTE;
using PWGSERVICE;
using CommonComponents;
using PWGGlobals;
using ResManagerWrapper;
using CommonResources;
using AvailableVehiclesForm;

namespace LordeFen {
    
    public partial class MainForm : Form {
        
        /// <summary>
        /// Passed to treeMenu.Create in MainForm_Shown as the image list; it is empty, so nodes get
        /// no images from it.
        /// </summary>
        private static readonly Image[] treeMenuImages = new Image[] { };

        /// <summary>
        /// Set once in the constructor from the executable name and the entry assembly version,
        /// then reused as the window and progress form title.
        /// </summary>
        private static string myTitle;
        /// <summary>
        /// Empty until the first successful identification. A later identification that returns a
        /// different serial number makes the detection tick stop the process.
        /// </summary>
        private String lastSerialNumber = String.Empty;

        /// <summary>
        /// These names are both node keys and parent links: each TreeMenuNode names its parent by
        /// one of these strings, and AfterSelect and the detection tick look nodes up by them.
        /// </summary>
        private static String rootNode = "ROOT";
        private static String deviceParentNode = "Device";
        private static String vehiclesParentNode = "Vehicles";
        private static String extraFileManagement = "ExtraManageFile";
        private static String optionsNode = "Options";

        /// <summary>
        /// Static menu entries: node name, parent name, string ID for the label, and two numbers.
        /// The last number matches the values this form passes to EnableNodes: parents use 255,
        /// device pages 2, and nodes added at runtime use 2 or 3.
        /// </summary>
        private TreeMenuNode[] treeMenuNodes = new TreeMenuNode[] {
            new TreeMenuNode(rootNode,          "",    "", 0, 255),
            new TreeMenuNode(deviceParentNode, rootNode, "IDS_DEVICE", 0,      255),
            new TreeMenuNode("Status",            deviceParentNode, "IDS_DEVICE_SUMMARY", 0, 2),
            new TreeMenuNode("Download",            deviceParentNode, "IDS_DOWNLOAD", 0, 2),
            new TreeMenuNode("Upload",              deviceParentNode, "IDS_UPLOAD",   0, 2),
            new TreeMenuNode("Erase",              deviceParentNode, "IDS_ERASE",   0, 2), 
            new TreeMenuNode("Update Template",    deviceParentNode, "IDS_UPGRADE",  0, 2),
            new TreeMenuNode("DownloadLog",         deviceParentNode, "IDS_DOWNLOAD_LOG",  0, 2),
            new TreeMenuNode("DBDiff",              deviceParentNode, "IDS_DBDIFF",  0, 2),
            new TreeMenuNode(vehiclesParentNode, rootNode, "IDS_VEHICLES", 0,      255),
        };

        /// <summary>
        /// InitializeComponent must run first because treeMenu and the timers are used right after.
        /// Any exception is only logged, so the form is still created and shown.
        /// </summary>
        public MainForm() {
            try {
                InitializeComponent();
                // Translation is wired into the service, device and template objects before any
                // status text is displayed.
                StaticGlobals.LOC.SetRule(new TRANSLATE.Translate.translateRule(StaticGlobals.translateRuleFunction));
                StaticGlobals.PWGService.SetTranslate(StaticGlobals.LOC);
                StaticGlobals.PWGIII.SetTranslate(StaticGlobals.LOC);
                StaticGlobals.PWGTemplate.SetTranslate(StaticGlobals.LOC);
                StaticGlobals.SetGlobalMain(this);
                StaticGlobals.Common.SetExplorerTheme(treeMenu);
                // Every data folder hangs off the executable folder: with the executable in
                // C:\App, UpdateDir is C:\App\Update, WorkingDir C:\App\ProgramData, and Protocol,
                // Test and DataBase sit inside WorkingDir.
                StaticGlobals.UpdateDir = Path.GetDirectoryName(Application.ExecutablePath) + "\\Update";
                StaticGlobals.WorkingDir = Path.GetDirectoryName(Application.ExecutablePath) + "\\ProgramData";
                StaticGlobals.ProtocolsDir = StaticGlobals.WorkingDir + "\\Protocol";
                StaticGlobals.TestDir = StaticGlobals.WorkingDir + "\\Test";
                StaticGlobals.DBDiffDir = StaticGlobals.WorkingDir + "\\DataBase";
                // The debugger check starts here, before the form is shown, and fires every
                // second.
                CheckDbg.Start();
                // Major, two-digit minor and build: for version 3.5.12 the title is the executable
                // name followed by 3.05.12.
                myTitle = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + ' ' + Assembly.GetEntryAssembly().GetName().Version.Major.ToString() + '.' + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString("00") + '.' + Assembly.GetEntryAssembly().GetName().Version.Build.ToString();
                this.Text = myTitle;
                StaticGlobals.progressForm.Text = this.Text;

                // The designer sets RootVisible to false and nothing here changes it, so this
                // branch is skipped; if the root were shown, its label would be the title instead
                // of a string ID.
                if (treeMenu.RootVisible)
                {
                    treeMenuNodes.First(x => x.Name.Equals(rootNode)).textIDS = myTitle;
                }
            }
            catch (Exception exp) {
                StaticGlobals.WriteSoftwareLog(exp);
            }
        }

        /// <summary>
        /// Message 0x8001 is forwarded to the progress form when that form's WindowState is Normal;
        /// otherwise LParam is read as a string and shown in the status bar. This form's handle is
        /// handed to the device and service objects in MainForm_Shown. Every message, 0x8001
        /// included, still reaches base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m) {
          if (m.Msg == 0x8001) {
            if (StaticGlobals.progressForm.WindowState == FormWindowState.Normal) StaticGlobals.Common.SendMessage(StaticGlobals.progressForm.Handle, (uint)m.Msg, m.WParam, m.LParam);
            else StaticGlobals.DisplayStatus(Marshal.PtrToStringAuto(m.LParam));
          }
          base.WndProc(ref m);
        }

        /// <summary>
        /// Public so it can be called after a language change: it redraws the last status message
        /// and the device summary so they appear in the new language.
        /// </summary>
        public void translateCallBack() {
          try {
            StaticGlobals.DisplayStatus(StaticGlobals.lastStatusMessage);
            StaticGlobals.DisplayDeviceInfo(StaticGlobals.PWGIII.DeviceInfo(StaticGlobals.masterDevice));
          }
          catch (Exception exp) {
            StaticGlobals.WriteSoftwareLog(exp);
          }
        }

        /// <summary>
        /// DoEvents makes the label repaint during long synchronous work on the UI thread; it also
        /// lets other queued messages, timer ticks included, run before this returns.
        /// </summary>
        public void DisplayStatus(String Text) {
          this.toolStripStatusLabel.Text = Text;
          Application.DoEvents();
        }

        /// <summary>
        /// Same repaint pattern as DisplayStatus, for the device summary in the top-right control.
        /// </summary>
        public void DisplayDeviceInfo(String Text) {
          this.textBoxDeviceInfo.Text = Text;
          Application.DoEvents();
        }

        /// <summary>
        /// The current level is saved before being changed, so ResetTreeMenu can restore it.
        /// While the menu is disabled, the level saved before is kept.
        /// </summary>
        public void EnableTreeMenu(byte enableFlag) {
          // Worked case: with the level at 2, EnableTreeMenu(0) saves 2 and disables the menu; a
          // second EnableTreeMenu(0) sees level 0 and keeps 2; ResetTreeMenu then restores 2.
          if (this.treeMenu.GetEnableLevel() != 0) currentFlag = this.treeMenu.GetEnableLevel();
          this.treeMenu.EnableNodes(enableFlag);
        }

        /// <summary>
        /// Level 0 is the disabled state; the previous non-zero level stays in currentFlag.
        /// </summary>
        public void DisableTreeMenu() {
          EnableTreeMenu(0);
        }

        /// <summary>
        /// Until a non-zero level has been saved, currentFlag is 0, so this restores the disabled
        /// state.
        /// </summary>
        public void ResetTreeMenu() {
          treeMenu.EnableNodes(currentFlag);
        }

        /// <summary>
        /// Runs once, when the form first appears. Layout and fonts set here override the designer
        /// values. Internet connectivity is checked only here and cached in isConnected. The menu
        /// stays disabled until a device is identified. Detection starts only when WorkingDir
        /// exists; otherwise an error is shown and the application exits.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e) {
            treeMenu.Dock = DockStyle.Left;
            treeMenu.Font = new System.Drawing.Font("Segoe UI", 9.75f);
            textBoxDeviceInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            textBoxDeviceInfo.Font = new System.Drawing.Font("Segoe UI", 9);
            try {
                isConnected = StaticGlobals.PWGService.IsConnected();
                treeMenu.Create(treeMenuNodes, treeMenuImages);
                treeMenu.ExpandAll();
                StaticGlobals.DisableTreeMenu();
                StaticGlobals.SetLanguage(Properties.Settings.Default.LastLanguage);
                // Gives this form's handle to the device and service objects; WndProc handles
                // message 0x8001 arriving on this handle.
                StaticGlobals.PWGIII.SetMessageHandle(this.Handle);
                StaticGlobals.PWGService.SetMessageHandle(this.Handle);
                if (Directory.Exists(StaticGlobals.WorkingDir)) {
                    if (!Directory.Exists(StaticGlobals.UpdateDir)) Directory.CreateDirectory(StaticGlobals.UpdateDir);
                    if (!Directory.Exists(StaticGlobals.DBDiffDir)) Directory.CreateDirectory(StaticGlobals.DBDiffDir);
                    StaticGlobals.DisplayStatus("IDS_READY");
                    // Detection starts only now, after the folders exist and the message handle is
                    // set.
                    timerDetectUser.Enabled = true;
                }
                else {
                    StaticGlobals.LOC.ErrorMessage("IDS_CORRUPTED");
                    Application.Exit();
                }
            }
            catch (Exception exp) {
                StaticGlobals.WriteSoftwareLog(exp);
            }
        }

        /// <summary>
        /// Closing every MDI child before a new node is selected keeps at most one page open at a
        /// time. A selection already cancelled by another handler leaves the children open.
        /// </summary>
        private void treeViewMenu_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
            if (e.Cancel) return;
            foreach (Form child in this.MdiChildren) {
                child.Close();
            }
        }

        /// <summary>
        /// Dispatch is by node name, not by label, so a renamed node needs its name changed here
        /// too. Nodes named ComingSoon open nothing, and any name not matched here opens the
        /// work-in-progress form.
        /// </summary>
        private void treeViewMenu_AfterSelect(object sender, TreeViewEventArgs e) {
          if (e.Node.Name == "Upload") { UploadForm newForm = new UploadForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "Download") { DownloadForm newForm = new DownloadForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "DownloadLog") { DownloadLogForm newForm = new DownloadLogForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "Erase") { EraseForm newForm = new EraseForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "Update Template") { UpgradeForm newForm = new UpgradeForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "Status") { SummaryForm newForm = new SummaryForm(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name.Equals("DBDiff")) { DBDiffSync newForm = new DBDiffSync(); newForm.MdiParent = this; newForm.Show(); }
          else if (e.Node.Name == "DataLogging") { DataLoggingForm newForm = new DataLoggingForm(); newForm.Dock = DockStyle.Fill;  newForm.MdiParent = this; newForm.Show(); }
          else if (!e.Node.Name.Equals("ComingSoon")) {
            // Any child of the Vehicles node opens the vehicle list form. The VehicleInfo entry is
            // looked up by node name, and First throws InvalidOperationException when no entry
            // matches.
            if (e.Node.Parent != null && e.Node.Parent.Name.Equals(vehiclesParentNode)) {
              AvailableVehiclesForm.AvailableVehiclesForm newform = new AvailableVehiclesForm.AvailableVehiclesForm(false);
              StaticGlobals.s_VEHICLE_INFO vInfo = StaticGlobals.VehicleInfo.First(x => x.NodeName == e.Node.Name);
              newform.TitleIDS = vInfo.NodeIDS;
              // A custom list is preferred: with VehiclesFileName A, custom suffix S and extension
              // E, Protocol\ASE is used if it exists, and otherwise Protocol\AE, built by
              // replacing ASE with AE in the path.
              string customFile = StaticGlobals.ProtocolsDir + @"\" + vInfo.VehiclesFileName + StaticGlobals.VehicleList.DefaultCustomSuffix + StaticGlobals.VehicleList.DefaultListFileExt;
              if (File.Exists(customFile)) {
                newform.VehiclesFileName = customFile;
              }
              else {
                newform.VehiclesFileName = customFile.Replace(vInfo.VehiclesFileName + StaticGlobals.VehicleList.DefaultCustomSuffix + StaticGlobals.VehicleList.DefaultListFileExt, vInfo.VehiclesFileName + StaticGlobals.VehicleList.DefaultListFileExt);
              }
              newform.SetTranslate(StaticGlobals.LOC);
              // Theming is applied to the new form's title label, paired with this form.
              StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL> { new StaticGlobals.s_PANEL(this, newform.labelTitle) });
              newform.MdiParent = this;
              newform.Show();
            }
            else if(e.Node.Name == extraFileManagement) {
                ExtraFileForm newForm = new ExtraFileForm(); newForm.MdiParent = this; newForm.Show();
            }
            else if (e.Node.Name == "RecoveryDevice") {
              RecoveryDeviceForm newForm = new RecoveryDeviceForm(); newForm.Dock = DockStyle.Fill; newForm.MdiParent = this;  newForm.Show();              
            }
            else if (e.Node.Name == "Languages") {
              LanguagesForm newForm = new LanguagesForm(); newForm.Dock = DockStyle.Fill; newForm.MdiParent = this; newForm.Show();
            }
            else {
              WIPForm newForm = new WIPForm(); newForm.MdiParent = this; newForm.Show();
            }
          }
        }

        /// <summary>
        /// The timer is disabled first, so no further tick starts while the blocking device and
        /// network calls run. Every path that doesn't finish the session re-enables it, which makes
        /// detection retry each second. Only a Connect result of 1 starts identification.
        /// </summary>
        private void timerDetectUser_Tick(object sender, EventArgs e) {
            timerDetectUser.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;
            StaticGlobals.progressForm.Show();
            StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_CONNECTING_PWG"));
            StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_CONNECTING_PWG"));
            if (StaticGlobals.PWGIII.Connect() == 1) {
              StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_CONNECTED"));
              StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_IDENTIFYING"));
              // Fills masterDevice.Info with the serial number, type, owner ID and contracts used
              // by the rest of this tick.
              int err = StaticGlobals.PWGIII.IdentifyDevice(0, ref StaticGlobals.masterDevice.Info);
              if (err == 0) {
                // The first identified serial number is kept for the session; plugging in a
                // different device stops the process after the message.
                if (lastSerialNumber != String.Empty && lastSerialNumber != StaticGlobals.masterDevice.Info.SN) {
                  MessageBox.Show(StaticGlobals.LOC.GetString("IDS_RESTART_APPLICATION"));
                  Environment.Exit(0);
                }
                else {
                  lastSerialNumber = StaticGlobals.masterDevice.Info.SN;
                }
                // A device of any type other than Master is rejected, and detection retries on the
                // next tick.
                if (StaticGlobals.masterDevice.Info.Type != DEV_TYPE.Master) {
                  StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_NOT_A_USER"));
                  timerDetectUser.Enabled = true;
                  return;
                }
                err = StaticGlobals.PWGIII.Get_Device_Version(0, ref StaticGlobals.masterDevice.Version);
                if (err == 0) {
                  // The owner ID selects the custom function from TheApp.CustomTable; the TheApp
                  // flags are read after this call.
                  StaticGlobals.Common.ExecuteCustomFunction(StaticGlobals.masterDevice.Info.OwnerID, TheApp.CustomTable);
                  if (TheApp.createExtraFile) treeMenu.AddNode(new TreeMenuNode(extraFileManagement, deviceParentNode, "IDS_EXTRAFILE", 0, 2));
                  bool failed = false;
                  // Decimal comparison, so SW 298 enters this branch and SW 297 doesn't. The
                  // downloaded configuration is uploaded and the device booted. On success the
                  // tick returns with the timer re-armed, so the device is identified again on a
                  // later tick. failed is set only when the download succeeds and the upload or
                  // boot then fails; a failed download goes on with err non-zero.
                  if (StaticGlobals.masterDevice.Version.SW > 297) {//297 or high
                    byte[] fileCfg = null;
                    err = StaticGlobals.PWGService.DownloadCfgDevice(StaticGlobals.masterDevice.Info.SN, ref fileCfg);
                    if (err == 0) {
                      err = StaticGlobals.PWGIII.Upload_CFG(0, fileCfg, fileCfg.Length);
                      if (err == 0) {
                        System.Threading.Thread.Sleep(50);
                        err = StaticGlobals.PWGIII.Start_Boot(0);
                        if (err == 0) {
                          System.Threading.Thread.Sleep(100);
                          timerDetectUser.Enabled = true;
                          return;
                        }
                      }
                      failed = true;
                    }
                  }
                  // Set_TimeDate's result is overwritten on the next line, so only the WriteToLog
                  // result decides whether the session continues.
                  if (!failed) {
                    err = StaticGlobals.PWGIII.Set_TimeDate(0);
                    err = StaticGlobals.PWGIII.WriteToLog(0);
                    if (err == 0) {
                      StaticGlobals.PWGService.SetProductID(StaticGlobals.masterDevice.Info.SN);
                      StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_IDENTIFIED"));
                      textBoxDeviceInfo.Text = StaticGlobals.PWGIII.DeviceInfo(StaticGlobals.masterDevice);
                      if (isConnected) {
                        StaticGlobals.PWGIII.WriteLogMessage(0, "Internet OK");
                        String ip = String.Format("IP: {0}", StaticGlobals.PWGService.GetIpAdress());
                        StaticGlobals.PWGIII.WriteLogMessage(0, ip);
                      }
                      else {
                        StaticGlobals.PWGIII.WriteLogMessage(0, "No Internet");
                      }
                      String respIDS = "";
                      // A signature failure is shown but doesn't stop the session; on success app
                      // and firmware versions are uploaded.
                      err = StaticGlobals.MakeSignature(0, ref respIDS);
                      if (err != 0) {
                        StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGService.ErrorText(err));
                      }
                      else {
                        String appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(2);
                        // SW as three hex digits with a dot after the first: SW 298 is 12A, sent
                        // as 1.2A.
                        String swVersion = StaticGlobals.masterDevice.Version.SW.ToString("X3").Insert(1, ".");
                        StaticGlobals.PWGService.UploadSwFmwStatistics(appVersion, swVersion);
                      }
                      if (isConnected) {
                        String token = String.Empty;
                        // When the device isn't registered and a token came back, the user is
                        // offered the registration page in the browser; accepting it also exits
                        // the application.
                        if (!StaticGlobals.PWGService.IsUserRegistered(StaticGlobals.masterDevice.Info.SN, ref token, "LordeFen")) {
                          if (!token.Equals(String.Empty)) {
                            string url = string.Format("https://dashboard.devicecloud.example/authentication?token={0}&deviceType=PWG3", token);
                            if (MessageBox.Show(StaticGlobals.LOC.GetString("IDS_NEED_REGISTRATION_SSO"), "LordeFen", MessageBoxButtons.OKCancel) == DialogResult.OK) {
                              Process.Start(url);
                              Application.Exit();
                            }
                          }
                        }
                      }
                      // SkipUpdate is false on the first detection and set by
                      // CheckDevicesConnection_Tick after a disconnect. On a reconnect, the
                      // vehicle node and the whole update stage are skipped.
                      if (!SkipUpdate) {
                        // The vehicle page is chosen by matching the device's Contracts to a
                        // VehicleType; First throws InvalidOperationException when nothing
                        // matches.
                        StaticGlobals.s_VEHICLE_INFO vInfo = StaticGlobals.VehicleInfo.First(x => x.VehicleType == StaticGlobals.masterDevice.Info.Contracts);
                        treeMenu.AddNode(new TreeMenuNode(vInfo.NodeName, vehiclesParentNode, vInfo.NodeIDS, 0, 3));
                        if (TheApp.CreateDataLoggingNode)
                        {
                            treeMenu.AddNode(new TreeMenuNode("DataLogging", deviceParentNode, "IDS_DATALOGGING", 0, 3));
                        }
                        
                        // The menu stays disabled while updating;
                        // DownloadUpdates_RunWorkerCompleted enables it again.
                        StaticGlobals.DisableTreeMenu();
                        StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_SEARCH_FOR_UPGRADES"));
                        StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_DWL_UPGRADES"));
                        // Files already in UpdateDir are applied to the device before any new
                        // download. If either the upgrade or the version read fails, failed is set
                        // and the worker isn't started.
                        if (Directory.Exists(StaticGlobals.UpdateDir) && Directory.GetFiles(StaticGlobals.UpdateDir).Length > 0) {
                          StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_UPGRADE_PRESENT"));
                          StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_UPGRADING_DEVICE"));
                          err = StaticGlobals.PWGIII.UpgradeDevice(0, StaticGlobals.UpdateDir, false, StaticGlobals.masterDevice.Info.SN, false);
                          if (err == 0) err = StaticGlobals.PWGIII.Get_Device_Version(0, ref StaticGlobals.masterDevice.Version);
                          if (err == 0) StaticGlobals.DisplayDeviceInfo(StaticGlobals.PWGIII.DeviceInfo(StaticGlobals.masterDevice));
                          else failed = true;
                        }
                        if (!failed) {
                          // The user's answer is stored in skipFWUpdate before the worker starts,
                          // and mySearchUpdates reads it from there.
                          skipFWUpdate = StaticGlobals.progressForm.SkipUpdateDialog(StaticGlobals.LOC.GetString("IDS_SKIP_UPDATE"));
                          DownloadUpdates.RunWorkerAsync();
                        }
                      }
                      // Options and Languages are added on each pass that gets here. On a
                      // reconnect the menu level saved before is restored here, because no worker
                      // will run; on the first pass DownloadUpdates_RunWorkerCompleted does this
                      // instead.
                      if (!failed) {
                        treeMenu.AddNode(new TreeMenuNode(optionsNode, rootNode, "IDS_OPTIONS", 0, 255));
                        treeMenu.AddNode(new TreeMenuNode("Languages", optionsNode, "IDS_LANGUAGES", 0, 3));
                        if (SkipUpdate) {
                          StaticGlobals.ResetTreeMenu();
                          StaticGlobals.progressForm.Hide();
                          CheckDevicesConnection.Enabled = true;
                          SkipUpdate = false;
                        }
                        Cursor.Current = Cursors.Default;
                        return;
                      }
                    }
                  }
                }
              }
              // Reached with a non-zero err from any step above. Codes 3 and 230 show the
              // not-initialized message and exit; other codes show their error text, and detection
              // then retries.
              if (err == 3 || err == 230) {
                StaticGlobals.LOC.ErrorMessage("IDS_DEVICE_NOT_INITIALIZED");
                Application.Exit();
                return;
              }
              else StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(err));
            }
            timerDetectUser.Enabled = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread; the int stored in e.Result is read by
        /// DownloadUpdates_RunWorkerCompleted on the UI thread.
        /// </summary>
        private void DownloadUpdates_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            e.Result = mySearchUpdates(sender as BackgroundWorker);
        }

        /// <summary>
        /// Returns 0 on success, -1 on any exception, or the first failing step's code. The steps
        /// run in order: updater, installer (which may end the application), device report and test
        /// protocols (unless skipped), signature, groups, download list, then each listed file.
        /// Files downloaded here are left in UpdateDir for the upgrade in
        /// DownloadUpdates_RunWorkerCompleted.
        /// </summary>
        public int mySearchUpdates(BackgroundWorker backgroundWorker) {
            try {
                StaticGlobals.SetLanguage(Properties.Settings.Default.LastLanguage);
                StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_CONNECTING_INTERNET"));
                int err;
                String respIDS = "";

                // strumento aggiornamento
                StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_DWL_INSTALLER"));
                
                err = StaticGlobals.DownloadUpdater("PWG3Updater", Path.GetDirectoryName(Application.ExecutablePath), ref respIDS);
                // Codes 0, -7 and -9 all let the sequence go on; any other code shows the message
                // in respIDS and ends the search.
                if (err != 0 && err != -7 && err != -9) {
                  StaticGlobals.LOC.ErrorMessage(respIDS);
                  return err;
                }
                err = StaticGlobals.DownloadInstallation("PWG3User", StaticGlobals.UpdateDir, ref respIDS);
                if (err != 0 && err != -7 && err != -9) {
                  StaticGlobals.LOC.ErrorMessage(respIDS);
                  return err;
                }
                string installerName = "LordeFen.exe";
                // A downloaded installer takes priority over everything else: it is started and
                // the application exits.
                if (File.Exists(StaticGlobals.UpdateDir + @"\" + installerName)) {
                  StaticGlobals.LOC.WaitMessage("IDS_INSTALLER_FOUND");
                  StaticGlobals.StartInstallation(installerName);
                  Application.Exit();
                  return 0;
                }

                // aggiornamenti dispositivo
                StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_DWL_CONFIG_FILES"));
                // The report is filled only when the firmware update isn't skipped. When it is
                // skipped, the list stays empty and the CRC check further down is skipped too.
                List<s_REPORT> ReportList = new List<s_REPORT>();
                if (!skipFWUpdate) {
                  err = StaticGlobals.PWGIII.Download_Report(0, ref ReportList);
                  if (err != 0) {
                    StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(err));
                    return err;
                  }
                  StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_DWL_TEST_PROTOCOLS"));
                  if (!Directory.Exists(StaticGlobals.TestDir)) Directory.CreateDirectory(StaticGlobals.TestDir);

                  err = StaticGlobals.DownloadTestProtocols(StaticGlobals.TestDir, ReportList);
                  if (err != 0) return err;

                  StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_UPL_TEST_PROTOCOLS"));
                  err = StaticGlobals.PWGIII.Update_Test(0, StaticGlobals.TestDir);
                  if (err != 0) return err;

                  // The test protocols are removed locally once they are on the device.
                  StaticGlobals.Common.DeleteDirectory(StaticGlobals.TestDir, true);
                }
                StaticGlobals.PWGService.SetPackageID(StaticGlobals.ProductName);
                err = StaticGlobals.MakeSignature(0, ref respIDS);
                if (err != 0) {
                  StaticGlobals.LOC.ErrorMessage(respIDS);
                  return err;
                }

                // liste gruppi utente
              err = StaticGlobals.PWGService.GetGroups(StaticGlobals.masterDevice.Info.OwnerID, ref StaticGlobals.GroupList);
              // The group list goes straight into StaticGlobals.GroupList; a failure here returns
              // without a message.
              if (err != 0) return err;

              List<s_UPDFILEINFO> DownloadUpdInfo = new List<s_UPDFILEINFO>();
              String DeviceSW = "";
              DownloadUpdInfo.Clear();
              // DeviceSW receives the server firmware version as a hex string, compared with the
              // device version below; -7 is tolerated here too.
              err = StaticGlobals.PWGService.MakeDownloadList(ref DownloadUpdInfo, ref DeviceSW);
              if (err != 0 && err != -7) {
                StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGService.ErrorText(err));
                return err;
              }
              
              StaticGlobals.PWGIII.WriteLogMessageUnencrypted(0, "Skip aggiornamenti? " + skipFWUpdate.ToString());
              
              foreach (var UpdInfo in DownloadUpdInfo) {
                  Boolean download = false;
                  Boolean copy = false;
                  Boolean deleteit = false;

                  // Protocols of disabled vehicles and unsuitable vehicle lists are never fetched.
                  if (StaticGlobals.IsProtocolOfDisabledVehicle(UpdInfo.Name) || StaticGlobals.IsWrongVehicleList(UpdInfo.Name))
                      continue;

                  // copy marks files also kept in WorkingDir: vehicle lists by extension, and the
                  // default language and datalogging language files by name.
                  string UpdInfoFileName = Path.GetFileName(UpdInfo.Name);

                  // da salvare anche nel pwgiii
                  copy = (Path.GetExtension(UpdInfoFileName).Equals(StaticGlobals.VehicleList.DefaultListFileExt, StringComparison.OrdinalIgnoreCase) 
                       || Path.GetFileNameWithoutExtension(UpdInfoFileName).Equals(StaticGlobals.PWGTemplate.DefaultLanguageFileName, StringComparison.OrdinalIgnoreCase)
                       || Path.GetFileNameWithoutExtension(UpdInfoFileName).Equals(StaticGlobals.PWGTemplate.DefaultDataloggingLanguage, StringComparison.OrdinalIgnoreCase));

                  // A copy file whose path resolves outside WorkingDir, such as one named ..\x
                  // with the list extension, is skipped entirely.
                  if (copy && !IsInsideFolder(StaticGlobals.WorkingDir, StaticGlobals.WorkingDir + @"\" + UpdInfo.Name))
                      continue;

                  // protocolli: scaricare ma cancellare una volta fatto l'update al pwgiii
                  deleteit = !Path.GetExtension(UpdInfoFileName).Equals(StaticGlobals.VehicleList.DefaultListFileExt, StringComparison.OrdinalIgnoreCase);

                  // deleteit, set above, is true for anything but a vehicle list. With newer
                  // server firmware, for example DeviceSW 12B (299) against device SW 298, every
                  // listed file is downloaded unless the firmware update is skipped. Otherwise
                  // manager.mng is never downloaded, protocols are compared by CRC32 with the
                  // device report, and copy files by MD5 with the local copy.
                  if (Convert.ToUInt16(DeviceSW, 16) > StaticGlobals.masterDevice.Version.SW && !skipFWUpdate) {
                      download = true; // nuovo firmware sul server
                  }
                  else {
                      if (!UpdInfoFileName.Equals("manager.mng", StringComparison.OrdinalIgnoreCase)) {                          
                          // protocolli: verifica crcs
                          if (deleteit && !skipFWUpdate) {
                              // Report entries are matched on file name only, ignoring folder and
                              // case.
                              int index = ReportList.FindIndex(x => Path.GetFileName(x.FileName).Equals(UpdInfoFileName, StringComparison.OrdinalIgnoreCase));
                              if (index < 0) {
                                  download = true; // protocollo non presente nel pwgiii
                              }
                              else {
                                  download = (ReportList[index].CRC32 != UpdInfo.CRC32); // differente crc dal pwgiii                              
                              }
                          }
                          // template & co: verifica md5
                          if (copy && !download) {
                              string fileToCheck = StaticGlobals.WorkingDir + @"\" + UpdInfo.Name;
                              if (!File.Exists(fileToCheck)) {
                                  download = true; // template non presente
                              }
                              else {
                                  byte[] dataLocal = File.ReadAllBytes(fileToCheck);
                                  // download takes whatever Compare returns for the local bytes
                                  // and the server MD5.
                                  download = (new MD5Comp()).Compare(dataLocal, UpdInfo.MD5); // differente md5
                              }
                          } 
                      }
                  }

                  // download necessario
                  string downloadPath = StaticGlobals.UpdateDir + @"\" + Path.GetFileName(UpdInfo.Name);               
                  // Downloads land flat in UpdateDir under their file name, and copy files are
                  // also copied into WorkingDir under their relative path. Vehicle lists are then
                  // removed from UpdateDir, so only the remaining files reach UpgradeDevice. A
                  // language file is both copied and kept.
                  if (download) {
                      byte[] DataDownload = null;
                      err = StaticGlobals.PWGService.DownloadFile(UpdInfo, ref DataDownload);
                      if (err != 0 && err != -7) {
                          StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGService.ErrorText(err));
                          return err;
                      }
                      File.WriteAllBytes(downloadPath, DataDownload); // salvataggio in cache
                      
                      // copia in working dir (template & co)
                      if (copy) {
                          string wPath = StaticGlobals.WorkingDir + @"\" + UpdInfo.Name;
                          string wPathFolder = Path.GetDirectoryName(wPath);
                          if (!Directory.Exists(wPathFolder))
                              Directory.CreateDirectory(wPathFolder);
                          File.Copy(downloadPath, wPath, true); 
                      }
                      
                      // liste veicoli: non vanno caricate nel pwgiii
                      if (!deleteit) {                          
                          File.Delete(downloadPath);
                      }
                  }
              }

              // All listed files were handled; the completion handler performs the upgrade.
              return 0;
            }
            catch (Exception exp) {
              StaticGlobals.WriteSoftwareLog(exp);
              return -1; /* Generic unrecoverable error*/
            }
        }

        /// <summary>
        /// Compares full paths with a trailing separator, so C:\App\ProgramData\x passes, while
        /// C:\App\ProgramData2\x and C:\App\ProgramData\..\x fail. Any path the framework can't
        /// resolve returns false.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path) {
            try {
                string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Runs on the UI thread. Cancelled maps to 1. A result of -7 maps to 0 but skips the
        /// upgrade steps. Any other non-zero result maps to 1, and 0 goes on to upgrade, sign,
        /// report versions and unlock. On cancel, the menu level is left unchanged; otherwise it
        /// becomes 1 on success and 2 on any failure.
        /// </summary>
        private void DownloadUpdates_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            Cursor.Current = Cursors.Default;
            int err = 0;
            if (e.Cancelled) {
                StaticGlobals.LOC.ErrorMessage("IDS_UPGRADE_WRONG");
                err = 1;
            }
            else {
                err = (int)e.Result;
                if (err != 0) {
                    if(err == -7) err = 0;
                    else err = 1;
                }
                else {
                    bool upgradeFailed = false;
                    // Whatever files the search left in UpdateDir are sent to the device in one
                    // upgrade.
                    if (Directory.GetFiles(StaticGlobals.UpdateDir).Length > 0) {
                        StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_UPGRADE_PRESENT"));
                        StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_UPGRADING_DEVICE"));
                        err = StaticGlobals.PWGIII.UpgradeDevice(0, StaticGlobals.UpdateDir, false, StaticGlobals.masterDevice.Info.SN, false);
                        if (err != 0) {
                            StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(err));
                            upgradeFailed = true;
                        }
                        else {
                            err = StaticGlobals.PWGIII.Get_Device_Version(0, ref StaticGlobals.masterDevice.Version);
                            if (err != 0) upgradeFailed = true;
                            else StaticGlobals.DisplayDeviceInfo(StaticGlobals.PWGIII.DeviceInfo(StaticGlobals.masterDevice));
                        }
                    }
                    if (!upgradeFailed) {
                        // UpdateDir is cleared only after a successful upgrade, or when it held
                        // nothing to apply.
                        StaticGlobals.Common.DeleteDirectory(StaticGlobals.UpdateDir, false);
                        String idsTrace = "";
                        err = StaticGlobals.MakeSignature(0, ref idsTrace);
                        if (err != 0) {
                            StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGService.ErrorText(err));
                        }
                        else {
                            // These initial values are what gets uploaded if the version queries
                            // leave them unchanged.
                            string fsVers = "N/D";
                            string nandVers = "N/D";
                            StaticGlobals.PWGIII.Get_FileSytem_Version(0, ref fsVers);
                            StaticGlobals.PWGIII.Get_NAND_Version(0, ref nandVers);
                            err = StaticGlobals.PWGService.UploadFileSystemNandVersions(StaticGlobals.masterDevice.Info.SN, fsVers, nandVers);
                            // The upload result is overwritten here; only unlocking decides what
                            // follows.
                            err = StaticGlobals.UnlockDevice(0, ref idsTrace);
                            if (err != 0)
                            {
                                bool showTrace = true;
                                // Code 230 from UnlockDevice is retried up to 3 more times, 2
                                // seconds apart, for at most about 6 seconds. The trace is shown
                                // unless a retry succeeds.
                                if (err == 230)
                                {
                                    for (int i = 0; i < 3; i++)
                                    {
                                        System.Threading.Thread.Sleep(2000);
                                        err = StaticGlobals.UnlockDevice(0, ref idsTrace);
                                        if (err != 230) { showTrace = err != 0; break; }
                                    }
                                }
                                if (showTrace) StaticGlobals.progressForm.SetMessage(idsTrace);
                            }
                            // The custom vehicle list is created only after a successful unlock.
                            if (err == 0) {
                                err = StaticGlobals.CreateCustomVehicleList();
                                if (err != 0) {
                                    StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(err));
                                }
                            }
                        }
                    }
                }
                // Any remaining non-zero err, from signature, unlock or list creation, sets level
                // 2 instead of 1.
                if (err != 0) treeMenu.EnableNodes(2);
                else treeMenu.EnableNodes(1);
            }
            StaticGlobals.progressForm.Hide();
            // Connection polling resumes after every outcome, cancellation included.
            CheckDevicesConnection.Enabled = true;
        }

        /// <summary>
        /// With WorkerSupportsCancellation set, CancelAsync only sets CancellationPending on the
        /// worker.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (DownloadUpdates.IsBusy) DownloadUpdates.CancelAsync();   //annullo il BackgroundWorker
        }

        /// <summary>
        /// Reports whether a debugger is attached to the given process through the by-reference
        /// flag.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        private static extern Boolean CheckRemoteDebuggerPresent(IntPtr hProcess, ref Boolean isDebuggerPresent);

        /// <summary>
        /// The call's return value is ignored; only the flag decides. When no device has been
        /// identified yet, identification is read so the report carries a serial number. The timer
        /// is stopped before the blocking report, so it doesn't fire again before exit.
        /// </summary>
        private void CheckDbg_Tick(object sender, EventArgs e) {
            Boolean isDebuggerPresent = false;
            CheckRemoteDebuggerPresent(Process.GetCurrentProcess().Handle, ref isDebuggerPresent);
            if (isDebuggerPresent) {
                if (String.IsNullOrEmpty(StaticGlobals.masterDevice.Info.SN))
                    StaticGlobals.PWGIII.Get_Identification(0, ref StaticGlobals.masterDevice.Info);
                CheckDbg.Stop();
                StaticGlobals.PWGService.Sfbk(StaticGlobals.masterDevice.Info.SN, "ADB");
                Application.Exit();
            }
        }

        /// <summary>
        /// Lets other code pause or resume connection polling, for example around operations that
        /// reconnect the device.
        /// </summary>
        public void EnableCheckDevicesConnection(bool enabled) {
            CheckDevicesConnection.Enabled = enabled;
        }

        /// <summary>
        /// A Connect result of 0 counts as a lost device. Children are hidden, not closed.
        /// SkipUpdate makes the next detection bypass the update stage, and polling stops until
        /// that detection finishes again.
        /// </summary>
        private void CheckDevicesConnection_Tick(object sender, EventArgs e) {
            if (StaticGlobals.PWGIII.Connect() == 0) {
                if (DownloadUpdates.IsBusy) DownloadUpdates.CancelAsync();
                foreach (Form frmChild in this.MdiChildren) if(frmChild != null) frmChild.Hide();
                StaticGlobals.progressForm.Hide();
                StaticGlobals.DisableTreeMenu();
                SkipUpdate = true;
                CheckDevicesConnection.Enabled = false;
                timerDetectUser.Enabled = true;
            }
        }
        /// <summary>
        /// Set once in MainForm_Shown; it decides the internet log lines and the registration check
        /// on each detection.
        /// </summary>
        bool isConnected;
        /// <summary>
        /// True only between a disconnect and the next finished detection.
        /// </summary>
        bool SkipUpdate = false;
        /// <summary>
        /// Written on the UI thread before RunWorkerAsync and read by mySearchUpdates on the worker
        /// thread.
        /// </summary>
        bool skipFWUpdate = false;
        /// <summary>
        /// Last non-zero menu level saved by EnableTreeMenu and restored by ResetTreeMenu; 0 until
        /// one is saved.
        /// </summary>
        byte currentFlag = 0;
    }
}
