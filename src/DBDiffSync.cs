/*
 * Compares database packs (.pck zip files) in a local folder with the .dev files on a connected
 * device, and lets the user import packs, copy them to the device, delete them from it, or
 * resynchronise them. When the form is shown it makes sure the device folder exists and lists the
 * packs on disk. It then reads the device report and marks each device database as synced only if
 * every entry in the matching pack has the same CRC as the file on the device. Add and Sync send
 * each entry in one of two ways: directly with Upload_Dir, or collected in memory and written in
 * one mass-storage session by UploadFileOnDevice. FilesOnDevices, PackOnDisk and the two size
 * totals are shared by every handler, so GetFilesList or ReadFileOnDisk must run again after
 * anything changes the device or the folder. Each operation disables the tree menu and the
 * relevant buttons first and turns them back on when it finishes.
 */
using PWGCOMMAND;
using PWGCONV;
using PWGDBASE;
using PWGDBDEFS;
using PWGGlobals;
using PWGRESOURCES;
using PWGSERVICE;
using PWGVEHICLELIST;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;

namespace LordeFen
{
    public partial class DBDiffSync : Form
    {
        #region Private Members

        /// <summary>
        /// Cell indexes of DataGridFiles, in the same order as the designer adds the columns: name,
        /// size, supported vehicles.
        /// </summary>
        enum DiskDataGridColumns
        {
            Name = 0,
            Size = 1,
            Vehicles = 2
        }

        /// <summary>
        /// Cell indexes of DataGridDevice. Column 0 holds the six-character database name that
        /// GetFilesList builds.
        /// </summary>
        enum DeviceDataGridColumns
        {
            Name = 0,
            Size = 1
        }

        /// <summary>
        /// One record type serves both lists. Device entries hold the file name with its extension
        /// and the CRC from the device report. Pack entries hold the name without extension and
        /// leave Crc32 at zero.
        /// </summary>
        struct DeviceFiles
        {
            public string FileName;
            public int Size;
            public int Crc32;
        }

        /// <summary>
        /// GetFilesList rebuilds this from the device report, keeping only .dev files. Add, Remove
        /// and Sync read it, so it is out of date after any device change until GetFilesList runs
        /// again.
        /// </summary>
        List<DeviceFiles> FilesOnDevices;
        /// <summary>
        /// ReadFileOnDisk rebuilds this from the local .pck files. UpdateSelectedFilesMemory looks
        /// up pack sizes here by the name shown in the grid.
        /// </summary>
        List<DeviceFiles> PackOnDisk;
        /// <summary>
        /// Text form of the master device's vehicle group. It is set in DbDiffSync_Shown and
        /// chooses which vehicles list file is loaded.
        /// </summary>
        string VehicleGroup;
        /// <summary>
        /// Device-side folder passed to File_Exist, New_Dir, Upload_Dir and Delete_File. The
        /// mass-storage path in UploadFileOnDevice uses a separate folder string.
        /// </summary>
        const string DataBaseDir = "DATABASE";
        /// <summary>
        /// 256 MiB, or 268,435,456 bytes, which still fits in an int. Both memory bars use it as
        /// their Maximum.
        /// </summary>
        const int MaxDeviceMemory = 256 * 1024 * 1024;
        /// <summary>
        /// ReadVehiclesFile loads the vehicles list into this value by reference, and
        /// SupportedVehicleFromFile searches its Vehicles.
        /// </summary>
        PWGVEHICLELIST.s_VEHICLE_FILE VehicleFileList;
        /// <summary>
        /// Sum of the sizes of every .dev file in the last device report. UpdateDeviceMemory
        /// displays it.
        /// </summary>
        int DevicesFilesTotalSize;
        /// <summary>
        /// Total size of the packs selected in DataGridFiles. UpdateSelectedFilesMemory recomputes
        /// it from zero each time it runs.
        /// </summary>
        int SelectedFilesTotalSize;

        #endregion

        public DBDiffSync()
        {          
            InitializeComponent();
            // Rows are added as plain value arrays, so turning off automatic column generation
            // keeps both grids limited to the designer's columns.
            DataGridDevice.AutoGenerateColumns = false;
            DataGridFiles.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Runs once the form is visible. It sets up the bars and buttons, fills the disk grid, and
        /// then queries the device, keeping every button disabled until both lists are loaded.
        /// </summary>
        private void DbDiffSync_Shown(object sender, EventArgs e)
        {
            VEHICLE_TYPE VehGroup;

            StaticGlobals.SetTheme(new List<StaticGlobals.s_PANEL> { new StaticGlobals.s_PANEL(this, labelSync) });
            
            Dock = DockStyle.Fill;
            StaticGlobals.DisableTreeMenu();
            // First throws if no VehicleInfo entry matches the master device's Contracts, so a
            // recognised master device must be present before the form is shown.
            VehGroup = StaticGlobals.VehicleInfo.First(x => x.VehicleType == StaticGlobals.masterDevice.Info.Contracts).VehicleGroup;
            VehicleGroup = StaticGlobals.Common.GetEnumDefaultValue(VehGroup);
            ButtonSync.Visible = true;
            DevicesMemory.Maximum = MaxDeviceMemory;
            SelectedFileMemory.Maximum = MaxDeviceMemory;
            DevicesMemory.Visible = false;
            SelectedFileMemory.Visible = false;
            
            // Must be created before ReadFileOnDisk, because that call loads the vehicles list
            // into this value and the disk grid's vehicles column is built from it.
            VehicleFileList = new s_VEHICLE_FILE(VehicleGroup);

            ButtonAdd.Enabled = false;
            ButtonRemove.Enabled = false;
            ButtonImport.Enabled = false;
            ButtonSync.Enabled = false;

            // Makes sure the device folder exists before any file is listed or uploaded.
            CheckExistingDatabaseFolder();
            ReadFileOnDisk();

            SelectedFileMemory.Visible = true;           
            StaticGlobals.progressForm.ClearMessage();
            StaticGlobals.progressForm.Show();
            StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
            StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
            // Downloads the device report and fills DataGridDevice while the progress form is
            // showing.
            GetFilesList();

            DevicesMemory.Visible = true;
            // Add and Remove stay disabled until a row is clicked in one of the grids.
            ButtonImport.Enabled = true;
            ButtonSync.Enabled = true;
            StaticGlobals.progressForm.Hide();
            StaticGlobals.ResetTreeMenu();
        }

        /// <summary>
        /// Lists the .dev files on the device, then compares each distinct six-character prefix
        /// against the first local pack whose name starts with it, colouring the row green if
        /// synced and red otherwise. Returns the error from a failed report download, a negative
        /// extraction result, or the download result when everything succeeded.
        /// </summary>
        private int GetFilesList()
        {
            int res = 0, ProtNum = 0, i = 0;
            string status = "";
            FilesOnDevices = new List<DeviceFiles>();
            DevicesFilesTotalSize = 0;
            DeviceFiles item;
            List<s_REPORT> reports = new List<s_REPORT>();

            // FilesOnDevices has already been emptied above, so if the download fails it stays
            // empty while the grid keeps its old rows.
            res = StaticGlobals.PWGIII.Download_Report(0, ref reports);
            if (res != (int)PWGIII_DEVICE_ERROR.RES_OK)
                return res;
            // A report entry counts as a device database file only if its name ends in .dev, in
            // any letter case.
            reports = reports.Where(x => x.FileName.EndsWith(".dev", StringComparison.OrdinalIgnoreCase)).ToList<s_REPORT>();
            foreach (s_REPORT file in reports)
            {
                item = new DeviceFiles();
                // The folder is stripped from the name so that it can be compared directly with
                // zip entry names.
                item.FileName = Path.GetFileName(file.FileName);
                item.Crc32 = (int)file.CRC32;
                item.Size = (int)file.Length;
                FilesOnDevices.Add(item);
            }
            
            FilesOnDevices.ForEach(x => DevicesFilesTotalSize += x.Size);

            // Substring(0, 6) throws on any .dev name shorter than six characters. Duplicate
            // prefixes collapse, so for example AAA00100.DEV and AAA00101.DEV produce the single
            // row AAA001.
            List<string> DBDiffOnDevice = FilesOnDevices.Select(x => x.FileName.Substring(0, 6)).Distinct().ToList<string>();
            DataGridDevice.Rows.Clear();
            DirectoryInfo info = new DirectoryInfo(StaticGlobals.DBDiffDir);
            foreach (string DatabaseName in DBDiffOnDevice)
            {
                foreach (FileInfo dbFile in info.GetFiles("*.pck"))
                {
                    // Reset for every pack examined, so when packs exist but none matches the
                    // prefix, the database ends up marked as not synced.
                    status = StaticGlobals.LOC.GetString("IDS_SYNC_NO");
                    if (Path.GetFileNameWithoutExtension(dbFile.Name).Substring(0, 6) == DatabaseName)
                    {
                        i = 0;
                        ZipFile zFiles = new ZipFile(Path.Combine(StaticGlobals.DBDiffDir, dbFile.Name));
                        ProtNum = zFiles.Count();
                        MemoryStream ms;
                        // Runs exactly ProtNum times because the test uses post-increment before
                        // the body. With 3 entries, i goes 0, 1, 2 and the names end in 00, 01 and
                        // 02.
                        for (int k = 0; k++ < ProtNum;)
                        {
                            ms = new MemoryStream();
                            // Pack entries must be named as the prefix, a two-digit index and an
                            // upper-case .DEV extension.
                            string targetFile = DatabaseName + i.ToString("00") + ".DEV";
                            // A negative result returns immediately, leaving DataGridDevice with
                            // only the rows added so far. Otherwise the result is used below as
                            // the index of the extracted entry.
                            int fre = StaticGlobals.Common.ExtractZipEntry(zFiles, targetFile, ms);
                            if (fre < 0) return fre;

                            // crc stays 0 when no device file has exactly this name. The
                            // comparison is case-sensitive, so such an entry counts as different
                            // unless its zip CRC is also 0.
                            int crc = 0;
                            foreach (DeviceFiles file in FilesOnDevices)
                                if (file.FileName == targetFile)
                                {
                                    crc = file.Crc32;
                                    break;
                                }

                            if (zFiles[fre].Crc == crc)
                                status = StaticGlobals.LOC.GetString("IDS_SYNC_YES");
                            else
                            {
                                status = StaticGlobals.LOC.GetString("IDS_SYNC_NO");
                                // A single mismatch is enough to mark the database as not synced,
                                // so the rest of the pack is skipped.
                                break;
                            }
                            ++i; // Aggiorna conta so file del prootocoll
                        }
                        zFiles.Dispose();
                        // Only the first pack whose name starts with the prefix is compared; later
                        // packs with the same prefix are ignored.
                        break;
                    }
                }

                DataGridDevice.Rows.Add(new object[] { DatabaseName, status });

                // Colours every cell of the row just added by comparing the status text with the
                // localised synced string.
                foreach (DataGridViewCell cell in this.DataGridDevice.Rows[this.DataGridDevice.Rows.Count - 1].Cells)
                {
                    if (string.Compare(status, StaticGlobals.LOC.GetString("IDS_SYNC_YES")) == 0)
                        cell.Style.BackColor = Color.LightGreen;
                    else
                        cell.Style.BackColor = Color.Red;
                }
            }     

            // Updates the device bar from the total summed above, then clears the selection so
            // that no row appears chosen after a reload.
            UpdateDeviceMemory();
            DataGridDevice.ClearSelection();   
            return res;
        }

        /// <summary>
        /// Checks for DataBaseDir at the device root and calls New_Dir only when that check returns
        /// something other than RES_OK. Returns the result of the last device call made.
        /// </summary>
        private int CheckExistingDatabaseFolder()
        {
            int res = 0;
            res = StaticGlobals.PWGIII.File_Exist(0, "<root>", DataBaseDir);
            if (res != (int)PWGIII_DEVICE_ERROR.RES_OK)
                res = StaticGlobals.PWGIII.New_Dir(0, DataBaseDir);

            return res;
        }

        private void UpdateDeviceMemory()
        {
            DevicesMemory.Value = DevicesFilesTotalSize;
            // Percentage of the 256 MiB maximum. For example, 64 MiB of files gives 67,108,864 /
            // 268,435,456 × 100 = 25, shown as "25% [64Mb]".
            var Progress = (float)DevicesMemory.Value / DevicesMemory.Maximum * 100;
            DevicesMemory.Caption = string.Format("{0}% [{1}Mb]", Math.Round(Progress, 0), Math.Round((float)(DevicesFilesTotalSize / 1024.0 / 1024.0), 2));
        }

        /// <summary>
        /// Sums the pack sizes of the selected disk rows. With MultiSelect off this is the size of
        /// at most one pack, or zero when nothing is selected.
        /// </summary>
        private void UpdateSelectedFilesMemory()
        {
            SelectedFilesTotalSize = 0;
            foreach (DataGridViewRow row in this.DataGridFiles.SelectedRows)
            {
                string FileName = row.Cells[(int)DiskDataGridColumns.Name].Value.ToString();
                // Case-insensitive lookup. The grid rows and PackOnDisk are filled in the same
                // loop in ReadFileOnDisk, so every name shown in the grid is present here.
                SelectedFilesTotalSize += PackOnDisk.First(x => x.FileName.Equals(FileName, StringComparison.OrdinalIgnoreCase)).Size;
            }

            SelectedFileMemory.Value = SelectedFilesTotalSize;
            SelectedFileMemory.Caption = string.Format("[{0}Mb]", Math.Round((float)(SelectedFilesTotalSize / 1024.0 / 1024.0), 2));
        }

        /// <summary>
        /// Selecting a pack clears the device selection, so only one grid has a selected row at a
        /// time. It enables Add and disables Remove.
        /// </summary>
        private void DataGridFiles_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridDevice.ClearSelection();
            UpdateSelectedFilesMemory();
            ButtonRemove.Enabled = false;
            ButtonAdd.Enabled = true;
            ButtonSync.Enabled = true;
        }

        /// <summary>
        /// The mirror of DataGridFiles_CellClick. Clearing the disk selection first means
        /// UpdateSelectedFilesMemory drops back to zero.
        /// </summary>
        private void DataGridDevice_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridFiles.ClearSelection();
            UpdateSelectedFilesMemory();
            ButtonRemove.Enabled = true;
            ButtonAdd.Enabled = false;
            ButtonSync.Enabled = true;
        }

        /// <summary>
        /// Rebuilds DataGridFiles and PackOnDisk from the .pck files in the local folder. The
        /// vehicles list is reloaded first because each row's vehicles column reads it.
        /// </summary>
        private void ReadFileOnDisk()
        {
            // Force conversion of loose .dev files
            if (Directory.GetFiles(StaticGlobals.DBDiffDir, "*.dev").Count() > 0)
                StaticGlobals.ForceDatabaseConversion();
            
            DataGridFiles.Rows.Clear();
            
            ReadVehiclesFile();

            PackOnDisk = new List<DeviceFiles>();  

            DirectoryInfo info = new DirectoryInfo(StaticGlobals.DBDiffDir);
            foreach (FileInfo fileName in info.GetFiles("*.pck"))
            {
                DeviceFiles item = new DeviceFiles();
                // Stored without its extension. ButtonAdd adds .pck back on when it opens the
                // file.
                item.FileName = Path.GetFileNameWithoutExtension(fileName.Name);
                item.Size = (int)fileName.Length;
                // Values follow the DiskDataGridColumns order: name, size in bytes, vehicle lines.
                DataGridFiles.Rows.Add(new object[] { item.FileName, item.Size, SupportedVehicleFromFile(item.FileName) });
                PackOnDisk.Add(item);
            }
            DataGridFiles.ClearSelection();
            UpdateSelectedFilesMemory();
        }

        /// <summary>
        /// Loads the list file for VehicleGroup from the protocols folder into VehicleFileList by
        /// reference.
        /// </summary>
        private void ReadVehiclesFile()
        {
            StaticGlobals.VehicleList.LoadFromFile(Path.Combine(StaticGlobals.ProtocolsDir, StaticGlobals.DefaultVehiclesFileName(VehicleGroup) + StaticGlobals.VehicleList.DefaultListFileExt), ref VehicleFileList);
        }

        /// <summary>
        /// Builds one text line for each vehicle whose main or gearbox database field matches this
        /// pack.
        /// </summary>
        private string SupportedVehicleFromFile(string FileName)
        {
            int i = 0;
            // Substring(0, 6) throws on names shorter than six characters. Vehicles are first
            // narrowed by this prefix.
            string DbDiff = Path.GetFileNameWithoutExtension(FileName).Substring(0, 6);
            List<s_VEHICLE> vResult = new List<s_VEHICLE>(
                                    from x in VehicleFileList.Vehicles
                                    where x.DBDiff.Equals(DbDiff) || x.CambioDBDiff.Equals(DbDiff)
                                    select x
                                    );

            // The array is sized for every prefix match, but only vehicles whose field equals the
            // whole name fill a slot. Unfilled slots are null and string.Join writes nothing for
            // them. For example, for pack AAA00105 a vehicle with AAA00103 passes the prefix
            // filter but adds no line.
            string[] res = new string[vResult.Count];
            foreach (s_VEHICLE item in vResult)
                if( item.DBDiff == FileName )
                    res[i++] = string.Format("{0} {1} {2} {3} {4} {5} {6} \n", item.Brand, item.Model, item.ModelDesc, item.Engine, item.HP, item.ECUModel, item.ECUVersion);
                else if (item.CambioDBDiff == FileName)
                    res[i++] = string.Format("{0} {1} {2} {3} {4} {5} {6} \n", item.Brand, item.Model, item.ModelDesc, item.Engine, item.HP, item.CambioType, item.CambioModel);
          
            return string.Join("", res);
        }

        #region Button Handlers

        /// <summary>
        /// Copies the selected pack to the device. Entries of protocols handled by the DBReg DLL
        /// are collected in memory and sent together through UploadFileOnDevice; all other entries
        /// are sent one at a time with Upload_Dir. The device list is re-read only if no step
        /// failed.
        /// </summary>
        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            StaticGlobals.DisableTreeMenu();
            ButtonImport.Enabled = false;
            ButtonSync.Enabled = false;
            ButtonAdd.Enabled = false;

            int size = 0;
            bool failed = false;
            MemoryStream ms;
            ZipFile zFiles;
            Dictionary<String, byte[]> source = new Dictionary<string, byte[]>();
            foreach (DataGridViewRow row in DataGridFiles.SelectedRows)
            {
                string DatabaseName = row.Cells[(int)DiskDataGridColumns.Name].Value.ToString();
                // Characters 3 to 5 of the pack name identify the protocol, which decides how its
                // entries are sent.
                string idProt = DatabaseName.Substring(3, 3);

                // Asks before overwriting only when some device file already starts with this pack
                // name. Answering No skips this pack without marking a failure.
                if (!FilesOnDevices.Any(x => x.FileName.StartsWith(DatabaseName, StringComparison.OrdinalIgnoreCase))
                    || StaticGlobals.LOC.QuestionMessage("IDS_OVERWRITE_FILE", new object[] { DatabaseName }) == DialogResult.Yes)
                {
                    StaticGlobals.progressForm.Show();
                    StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_LOADING"));
                    StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_LOADING", new object[] { DatabaseName }));

                    zFiles = new ZipFile(Path.Combine(StaticGlobals.DBDiffDir, DatabaseName + ".pck"));
                    foreach (ZipEntry e1 in zFiles.Entries)
                    {
                        ms = new MemoryStream();
                        int f = StaticGlobals.Common.ExtractZipEntry(zFiles, e1.FileName, ms);
                        if (f < 0)
                        {
                            failed = true;
                            break;
                        }

                        if (PWGDBDiff.UseDBRegDLLForThisProtocol(idProt))
                        {
                            // Keys must be unique across all selected packs, because
                            // Dictionary.Add throws on a repeated name. size accumulates the total
                            // number of bytes collected.
                            source.Add(e1.FileName, ms.ToArray());
                            size += ms.ToArray().Length;
                            continue;
                        }

                        if (StaticGlobals.PWGIII.Upload_Dir(0, DataBaseDir, e1.FileName, ms.ToArray()) != (int)PWGIII_DEVICE_ERROR.RES_OK)
                        {
                            failed = true;
                            break;
                        }
                    }
                    zFiles.Dispose();
                }

                // The first failed extraction or upload stops the remaining rows. The buttons are
                // still re-enabled further down.
                if (failed)
                    break;
            }

            if (!failed)
            {
                // The collected files go out in one mass-storage session, and only once every
                // direct upload has succeeded.
                if (source.Count > 0)                
                    UploadFileOnDevice(size, source);

                StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
                GetFilesList();
            }

            StaticGlobals.progressForm.Hide();
            ButtonSync.Enabled = true;
            ButtonImport.Enabled = true;
            ButtonAdd.Enabled = true;
            StaticGlobals.ResetTreeMenu();
        }
        
        /// <summary>
        /// After a confirmation for each row, deletes every file in the device folder whose name
        /// starts with the selected database name. Answering No restores the controls and returns
        /// without deleting anything.
        /// </summary>
        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            if (DataGridDevice.RowCount < 1)
                return;
            StaticGlobals.DisableTreeMenu();
            ButtonSync.Enabled = false;
            ButtonImport.Enabled = false;
            ButtonRemove.Enabled = false;

            bool failed = false;
            foreach (DataGridViewRow row in DataGridDevice.SelectedRows)
            {
                string DatabaseName = row.Cells[(int)DeviceDataGridColumns.Name].Value.ToString();
                if (StaticGlobals.LOC.QuestionMessage(StaticGlobals.LOC.GetString("IDS_CONFIRM_DELETE_FILE", new object[] { DatabaseName })) != DialogResult.Yes)
                {
                    StaticGlobals.ResetTreeMenu();
                    ButtonImport.Enabled = true;
                    ButtonSync.Enabled = true;
                    ButtonRemove.Enabled = true;
                    return;
                }
                // ToList takes a copy of the matching files before any deletion. The first failed
                // delete stops the loop.
                foreach (DeviceFiles file in FilesOnDevices.Where(x => x.FileName.StartsWith(DatabaseName, StringComparison.OrdinalIgnoreCase)).ToList<DeviceFiles>())
                    if (StaticGlobals.PWGIII.Delete_File(0, Path.Combine(DataBaseDir, file.FileName)) != (int)PWGIII_DEVICE_ERROR.RES_OK)
                    {
                        failed = true;
                        break;
                    }

                if (failed)
                    break;
            }

            // GetFilesList runs only if every delete succeeded. After a failure, the grid keeps
            // its previous rows.
            if (!failed)
            {
                StaticGlobals.progressForm.ClearMessage();
                StaticGlobals.progressForm.Show();
                StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
                StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
                GetFilesList();
            }

            StaticGlobals.progressForm.Hide();
            ButtonSync.Enabled = true;
            ButtonImport.Enabled = true;
            ButtonRemove.Enabled = true;
            StaticGlobals.ResetTreeMenu();
        }

        /// <summary>
        /// Copies a pack chosen by the user into the local folder, naming it after the prefix of
        /// its first entry. It then records the import remotely and reloads the disk grid.
        /// </summary>
        private void ButtonImport_Click(object sender, EventArgs e)
        {
            string HashCompare = string.Empty;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Database pack (*.pck)|*.pck";
            if (!ofd.ShowDialog().Equals(DialogResult.OK))
                return;

            string ProtNum;
            try
            {
                // The pack's name comes from the first six characters of its first entry, not from
                // the file the user picked. An empty zip makes ElementAt throw, and like any file
                // that is not a pack it is reported before anything is disabled.
                using (ZipFile zFiles = new ZipFile(ofd.FileName))
                    ProtNum = zFiles.Entries.ElementAt<ZipEntry>(0).FileName.Substring(0, 6);
            }
            catch (Exception ex) { StaticGlobals.WriteSoftwareLog(ex); StaticGlobals.LOC.ErrorMessage("IDS_UPGRADE_WRONG"); return; }

            // Controls are disabled only after the pack has been read successfully.
            StaticGlobals.DisableTreeMenu();
            ButtonSync.Enabled = false;
            ButtonAdd.Enabled = false;
            ButtonRemove.Enabled = false;
            ButtonImport.Enabled = false;

            StaticGlobals.progressForm.ClearMessage();
            StaticGlobals.progressForm.Show();
            StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_LOADING"));

            string sourceFileName = ofd.FileName;
            string destFileName = Path.Combine(StaticGlobals.DBDiffDir, Path.GetFileName(sourceFileName));

            // The comparison is case-sensitive. For example, a file picked as copy.pck whose first
            // entry starts with AAA001 is stored as AAA001.pck.
            if (!Path.GetFileNameWithoutExtension(destFileName).Equals(ProtNum))
                destFileName = Path.Combine(StaticGlobals.DBDiffDir, ProtNum + ".pck");
            
            // The overwrite question names the picked file rather than the destination. Answering
            // No skips the signature, the statistics upload and the copy.
            if (!File.Exists(destFileName) || StaticGlobals.LOC.QuestionMessage("IDS_OVERWRITE_FILE", new object[] { Path.GetFileName(sourceFileName) }).Equals(DialogResult.Yes))
            {
                // The signature and the statistics upload both take place before the file is
                // copied.
                StaticGlobals.MakeSignature(0, ref HashCompare);                
                StaticGlobals.PWGService.UploadDbDiffStatistics(StaticGlobals.masterDevice.Info.OwnerID, ProtNum);
                File.Copy(sourceFileName, destFileName, true);
                ReadFileOnDisk();
            }

            // Add and Remove are not re-enabled here; the next grid click turns on whichever one
            // fits.
            ButtonImport.Focus();
            ButtonSync.Enabled = true;
            ButtonImport.Enabled = true;
            StaticGlobals.progressForm.Hide();
            StaticGlobals.ResetTreeMenu();
        }

        /// <summary>
        /// Updates every database listed in DataGridDevice, not only the selected one. For each
        /// row, the first pack with that prefix is scanned and only entries whose CRC differs from
        /// the device copy are sent, either collected for UploadFileOnDevice or uploaded directly.
        /// The device list is re-read only if something was sent.
        /// </summary>
        private void ButtonSync_Click(object sender, EventArgs e)
        {
            MemoryStream ms;
            int i = 0, j = 0;
            ZipFile zFiles;
            bool bUpdateFiles = false;
            bool failed = false;
            Dictionary<String, byte[]> source = new Dictionary<string, byte[]>();
            int size = 0;

            if (StaticGlobals.LOC.QuestionMessage("IDS_SYNC") != DialogResult.Yes)
                return;

            StaticGlobals.DisableTreeMenu();
            ButtonSync.Enabled = false;
            ButtonImport.Enabled = false;
            StaticGlobals.progressForm.ClearMessage();
            StaticGlobals.progressForm.Show();
            StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_LOADING"));

            try
            {
                foreach (DataGridViewRow row in this.DataGridDevice.Rows)
                {                   
                    string DatabaseName = row.Cells[(int)DeviceDataGridColumns.Name].Value.ToString();
                    // Substring(3, 3) throws on names shorter than six characters; the catch below
                    // reports that case.
                    string idProt = DatabaseName.Substring(3, 3);
                    DirectoryInfo info = new DirectoryInfo(StaticGlobals.DBDiffDir);
                    foreach (FileInfo fileName in info.GetFiles("*.pck"))
                    {
                        if (Path.GetFileNameWithoutExtension(fileName.Name).Substring(0, 6) == DatabaseName)
                        {
                            j = 0;
                            zFiles = new ZipFile(Path.Combine(StaticGlobals.DBDiffDir, fileName.Name));
                            i = zFiles.Count();
                            // Uses the same naming and counting as GetFilesList: one pass per
                            // entry, named with the prefix followed by 00, 01 and so on.
                            for (int k = 0; k++ < i; )
                            {
                                ms = new MemoryStream();
                                string targetFile = DatabaseName + j.ToString("00") + ".DEV";
                                int fre = StaticGlobals.Common.ExtractZipEntry(zFiles, targetFile, ms);
                                // A missing entry causes an immediate return: the zip is closed
                                // and the controls are restored, but the collected files are not
                                // sent and the list is not refreshed.
                                if (fre < 0)
                                {                                  
                                    zFiles.Dispose();
                                    StaticGlobals.progressForm.Hide();
                                    StaticGlobals.EnableTreeMenu(1);
                                    ButtonImport.Enabled = true;
                                    ButtonSync.Enabled = true;
                                    return;
                                }
                                int crc = 0;
                                foreach (DeviceFiles file in FilesOnDevices)
                                    if (file.FileName == targetFile)
                                    {
                                        crc = file.Crc32;
                                        break;
                                    }

                                if (zFiles[fre].Crc != crc)                                    
                                {
                                    StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_LOADING") + DatabaseName);
                                    
                                    if(StaticGlobals.Common.ExtractZipEntry(zFiles, targetFile, ms) < 0)
                                    {
                                        failed = true;
                                        break;
                                    }

                                    // The protocol decides the route, in the same way as in
                                    // ButtonAdd_Click.
                                    if (PWGDBDiff.UseDBRegDLLForThisProtocol(idProt))
                                    {
                                        source.Add(targetFile, ms.ToArray());
                                        size += ms.ToArray().Length; 
                                    }
                                    else if (StaticGlobals.PWGIII.Upload_Dir(0, DataBaseDir, targetFile, ms.ToArray()) != (int)PWGIII_DEVICE_ERROR.RES_OK)
                                    {
                                        failed = true;
                                        break;
                                    }

                                    // Records that the device no longer matches FilesOnDevices,
                                    // which triggers GetFilesList below.
                                    bUpdateFiles = true;
                                }
                                ms.Flush();
                                ++j; // Aggiorna conta so file del prootocoll
                            }
                            zFiles.Dispose();
                            break;
                        }
                    }

                    // A failure stops all remaining rows, and both the collected upload and the
                    // refresh are skipped.
                    if (failed)
                        break;
                }

                if (!failed)
                {
                    if (source.Count > 0)                
                        UploadFileOnDevice(size, source);

                    StaticGlobals.progressForm.Hide();
                    if (bUpdateFiles)
                    {
                        StaticGlobals.progressForm.ClearMessage();
                        StaticGlobals.progressForm.Show();
                        StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
                        StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_READING_FILES"));
                        GetFilesList();
                    }
                }

                Cursor.Current = Cursors.Default;
                StaticGlobals.progressForm.Hide();
                ButtonSync.Enabled = true;
                ButtonImport.Enabled = true;
                // Here the tree menu is restored with EnableTreeMenu(1), while the other handlers
                // use ResetTreeMenu.
                StaticGlobals.EnableTreeMenu(1);

            }
            catch (Exception ex)
            {
                // Any exception, such as an unreadable pack, is logged and reported to the user,
                // and the controls are restored. No refresh follows.
                StaticGlobals.WriteSoftwareLog(ex);
                StaticGlobals.LOC.ErrorMessage("IDS_UPGRADE_WRONG");
                StaticGlobals.progressForm.Hide();
                ButtonSync.Enabled = true;
                ButtonImport.Enabled = true;
                StaticGlobals.EnableTreeMenu(1);
            }
        }
        #endregion Button Handlers

        #region EnabledChanged

        /// <summary>
        /// Switches to grey colours when the button is disabled and back to the designer's blue and
        /// black when it is enabled.
        /// </summary>
        private void ButtonImport_EnabledChanged(object sender, EventArgs e)
        {
            if (!ButtonImport.Enabled)
            {
                ButtonImport.BackColor = Color.Gainsboro;
                ButtonImport.ForeColor = Color.Silver;
                return;
            }

            ButtonImport.BackColor = Color.LightSkyBlue;
            ButtonImport.ForeColor = Color.Black;
        }

        /// <summary>
        /// Same colour swap as ButtonImport_EnabledChanged, applied to ButtonAdd.
        /// </summary>
        private void ButtonAdd_EnabledChanged(object sender, EventArgs e)
        {
            if (!ButtonAdd.Enabled)
            {
                ButtonAdd.BackColor = Color.Gainsboro;
                ButtonAdd.ForeColor = Color.Silver;
                return;
            }

            ButtonAdd.BackColor = Color.LightSkyBlue;
            ButtonAdd.ForeColor = Color.Black;
        }

        /// <summary>
        /// Same colour swap, applied to ButtonRemove.
        /// </summary>
        private void ButtonRemove_EnabledChanged(object sender, EventArgs e)
        {
            if (!ButtonRemove.Enabled)
            {
                ButtonRemove.BackColor = Color.Gainsboro;
                ButtonRemove.ForeColor = Color.Silver;
                return;
            }

            ButtonRemove.BackColor = Color.LightSkyBlue;
            ButtonRemove.ForeColor = Color.Black;
        }

        /// <summary>
        /// Same colour swap, applied to ButtonSync.
        /// </summary>
        private void ButtonSync_EnabledChanged(object sender, EventArgs e)
        {
            if (!ButtonSync.Enabled)
            {
                ButtonSync.BackColor = Color.Gainsboro;
                ButtonSync.ForeColor = Color.Silver;
                return;
            }

            ButtonSync.BackColor = Color.LightSkyBlue;
            ButtonSync.ForeColor = Color.Black;
        }

        #endregion EnabledChanged

        #region OPEN FILE AND SEND TO DEVICE

        /// <summary>
        /// Writes the files through the device's mass-storage mode and waits for the device to
        /// reconnect. Returns 0 on success, 1 after an exception, and otherwise the last device
        /// result. It runs on the UI thread and pumps messages by hand so that the progress timer
        /// keeps counting.
        /// </summary>
        private int UploadFileOnDevice(int size, Dictionary<String, byte[]> files)
        {
            int res = 0;
            int device = 0;
            int initialNumOfUsbDevice = 0;
            int USB_CONNECT = 0;

            int i = 0;
            string nomeDevice = "";
            string SN = "";
            int TimeTimeOut;
            int posBar;
            bool found;
            byte[] endFile;
            string driverName;
            // The cast sits outside the try block, so it throws unless the form is hosted by a
            // MainForm.
            MainForm mainFormParent = (MainForm)this.ParentForm;
            try
            {
                // Connection checks stay off for the whole session. The finally block turns them
                // back on whatever the outcome.
                mainFormParent.EnableCheckDevicesConnection(false);
                StaticGlobals.PWGIII.Get_Serial_Number(device, ref SN);
                //Load Protocol DownloadFile
                res = StaticGlobals.PWGIII.Install_Protocol(device, Encoding.UTF8.GetBytes("197")); // 197 = DownloadFile
                if (res != (int)PWGIII_DEVICE_ERROR.RES_OK)
                {
                    StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Errore: install prt197  " + SN);
                }
                else
                {
                    // Counted before switching mode, so the mass-storage drive can later be
                    // spotted by a rise in the device count.
                    List<USBDeviceInfo> USBDevices1 = USBDeviceInfo.GetUSBDevices();
                    initialNumOfUsbDevice = USBDevices1.Count();
                    res = StaticGlobals.PWGIII.Start_Mass_Storage(device);
                    if (res != (int)PWGIII_DEVICE_ERROR.RES_OK)
                    {
                        StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Errore: start Mass storage " + SN);
                    }
                    else
                    {
                        Thread.Sleep(3000);
                        USB_CONNECT = 1;
                        // Polls with no time limit until USB_CONNECT reports 0, and only then
                        // looks for the mass-storage drive.
                        while (USB_CONNECT != 0)
                        {
                            StaticGlobals.PWGIII.USB_CONNECT(ref USB_CONNECT);
                            Thread.Sleep(500);
                        }
                        StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Modalità MassStorage " + SN);
                        Thread.Sleep(1000);

                        // GESTIONE TIMEOUT MASS STORAGE
                        driverName = "";
                        found = false;
                        i = 0;
                        // Up to 20 checks, 3 seconds apart (about a minute), for a device whose
                        // PnP ID contains both markers. A check is made only while there are more
                        // USB devices than at the start.
                        while (i++ < 20)
                        {
                            List<USBDeviceInfo> USBDevices = USBDeviceInfo.GetUSBDevices();
                            if (USBDevices.Count() > initialNumOfUsbDevice)
                            {
                                foreach (USBDeviceInfo usbDevice in USBDevices)
                                {
                                    if (usbDevice.pnpDeviceID.Contains("VEN_ALIEN") && usbDevice.pnpDeviceID.Contains("PROD_MSC_DEVICE&REV_1.0"))
                                    {
                                        //trovato un nuovo device
                                        driverName = usbDevice.nome;
                                        // Drive root with a trailing backslash. Every path written
                                        // below starts from it.
                                        nomeDevice = usbDevice.nome + "\\";
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (found)
                                break;
                            Thread.Sleep(3000);
                        }
                        if (!found)
                        {
                            StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Errore: tout o mass storage not found " + SN);
                            StaticGlobals.LOC.ErrorMessage(StaticGlobals.LOC.GetString("IDS_RESTART_HID_KO_RESTART_APP"));
                            Cursor.Current = Cursors.Default;
                            return res;
                        }
                        StaticGlobals.progressForm.SetTitle(StaticGlobals.LOC.GetString("IDS_CREATING_DATABASE"));
                        String destDir = "\\Database";
                        if (!Directory.Exists(nomeDevice + destDir))
                            Directory.CreateDirectory(nomeDevice + destDir);
                        
                        StaticGlobals.progressForm.SetMessage(StaticGlobals.LOC.GetString("IDS_CREATING_DATABASE"));
                        endFile = null;
                        // Files are handled one at a time. Each is written into the Database
                        // folder and announced with an end.txt marker, then the loop waits until
                        // end.txt disappears, and finally the copy on the drive is deleted.
                        foreach (KeyValuePair<String, byte[]> b in files)
                        {
                            StaticGlobals.progressForm.SetMessage(b.Key);
                            String destFilePath = Path.Combine(nomeDevice + destDir, Path.GetFileName(b.Key));
                            File.WriteAllBytes(destFilePath, b.Value);
                            endFile = StaticGlobals.PWGIII.CreateEndFile("Ho finito", 'f', destDir, Path.GetFileName(b.Key));
                            File.WriteAllBytes(nomeDevice + "end.txt", endFile);
                            
                            StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Start Copy " + SN);

                            // aspetto Idle, windows si riotecta
                            Thread.Sleep(1000);
                            // The bar is scaled to 50 while the loop below runs for 30 seconds.
                            // TIMER_bar rises about once per second, so the bar reaches roughly 30
                            // of 50.
                            ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.SETMAX, 50);
                            TIMER_bar = 0;
                            this.ProgressTimer.Enabled = true;   
                            posBar = 0;
                            for (int f = 0; f < 30; f++)
                            {
                                posBar = TIMER_bar;
                                ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.SETPOS, posBar);
                                Thread.Sleep(1000);
                                Application.DoEvents();
                            }
                            // chkdsk is launched on the drive again every 2 seconds until end.txt
                            // is gone. This wait has no time limit.
                            StaticGlobals.PWGIII.LaunchChkDsk(driverName);                    
                            while (File.Exists(nomeDevice + "\\end.txt"))
                            {
                                Thread.Sleep(2000);
                                StaticGlobals.PWGIII.LaunchChkDsk(driverName);
                            }
                            File.Delete(destFilePath);
                            ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.STOP, 0);
                        }
                        // After the last file, a session-end marker is written. The code then
                        // waits for USB_CONNECT to become non-zero again.
                        endFile = StaticGlobals.PWGIII.CreateEndFile("Fine sessione");
                        File.WriteAllBytes(nomeDevice + "end.txt", endFile);
                        this.ProgressTimer.Enabled = false;
                        TIMER_bar = 0;
                        this.ProgressTimer.Enabled = true;
                        TimeTimeOut = 0;
                        // The timeout is counted in timer ticks. Each time TIMER_bar reaches 90 it
                        // is added to TimeTimeOut and reset, so the second round gives 180 and the
                        // wait gives up after about 180 seconds at the 1000 ms interval.
                        while (USB_CONNECT == 0)
                        {
                            StaticGlobals.PWGIII.USB_CONNECT(ref USB_CONNECT);
                            if (TIMER_bar >= 90)
                            {
                                TimeTimeOut += TIMER_bar;
                                TIMER_bar = 0;
                            }
                            if (TimeTimeOut >= 180)
                            {
                                StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Errore: tout copy file " + SN);
                                StaticGlobals.LOC.ErrorMessage(StaticGlobals.LOC.GetString("IDS_RESTART_HID_KO_RESTART_APP"));
                                Cursor.Current = Cursors.Default;
                                return res;
                            }
                            posBar = TIMER_bar;
                            ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.SETPOS, posBar);
                            // The timer ticks only while messages are handled.
                            Application.DoEvents();
                        }
                        StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "Restart Hid " + SN);
                        this.ProgressTimer.Enabled = false;
                        TIMER_bar = 0;
                        // Shows the bar at its midpoint for one second before stopping it.
                        ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.SETPOS, 50);
                        Thread.Sleep(1000);
                        ProgressMessageTest(CommonResources.PROGRESS_MESSAGE.STOP, 0);
                        Cursor.Current = Cursors.Default;                
                        StaticGlobals.PWGService.SendLOG(SN, "DBDiff", "DownloadFile Ok! " + SN);
                        StaticGlobals.PWGIII.WriteLogMessage(device, "DownloadFile Ok" + SN);
                        res = 0;
                        return res;
                    }
                }
                // Reached when installing the protocol or starting mass storage failed. Shows the
                // device's error text for res.
                Cursor.Current = Cursors.Default;
                StaticGlobals.LOC.ErrorMessage(StaticGlobals.PWGIII.ErrorText(res));
                StaticGlobals.PWGIII.WriteLogMessage(device, "DBDiff Ko PWG error" + SN);
                Cursor.Current = Cursors.Default;
            }
            catch (Exception e1)
            {
                StaticGlobals.WriteSoftwareLog(e1);
                // Any exception ends the session with result 1. The finally block still re-enables
                // the connection checks.
                res = 1;
            }
            finally
            {
                mainFormParent.EnableCheckDevicesConnection(true);
            }

            return res;
        }

        /// <summary>
        /// Sends a progress command to the progress form's window, with the code as the first
        /// message parameter and the value as the second. This file uses SETMAX, SETPOS and STOP.
        /// </summary>
        private void ProgressMessageTest(CommonResources.PROGRESS_MESSAGE Code, int Value)
        {
            // WM_APP + 1
            StaticGlobals.Common.SendMessage(StaticGlobals.progressForm.Handle, 0x8001u, (IntPtr)(int)Code, (IntPtr)Value);
        }

        /// <summary>
        /// With the designer's 1000 ms interval this counts roughly in seconds, but only while
        /// messages are being processed.
        /// </summary>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            TIMER_bar += 1;
        }

        /// <summary>
        /// Shared between ProgressTimer_Tick and UploadFileOnDevice. UploadFileOnDevice sets it to
        /// zero before each timed wait and reads it as elapsed ticks.
        /// </summary>
        int TIMER_bar;

        #endregion OPEN FILE AND SEND TO DEVICE
    }
}
