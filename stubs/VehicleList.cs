// Stand-in for the vehicle-list and database libraries (PWGVEHICLELIST, PWGDBDEFS, PWGDBASE).
// A vehicle list is a text file, one vehicle a line, fields separated by ';' in the order of
// s_VEHICLE's fields; lines starting with '#' are comments.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PWGDBDEFS
{
    /// <summary>The contract a unit is sold with; its description is how templates name it.</summary>
    public enum CONTRACT
    {
        [Description("Cars")] CARS = 1, [Description("Bikes")] BIKES, [Description("Boats")] BOATS,
        [Description("Planes")] PLANES, [Description("Tractors")] TRACTORS, [Description("Trucks")] TRUCKS,
    }

    /// <summary>The vehicle groups; the default value is the group's name in lists and templates.</summary>
    public enum VEHICLE_TYPE
    {
        [DefaultValue("CAR")] CAR = 1, [DefaultValue("BIKE")] BIKE, [DefaultValue("BOAT")] BOAT,
        [DefaultValue("PLANE")] PLANE, [DefaultValue("TRACTOR")] TRACTOR, [DefaultValue("TRUCK")] TRUCK,
    }
}

namespace PWGDBASE
{
    public static class PWGDBDiff
    {
        /// <summary>The protocols whose database packs the unit takes only through mass storage.</summary>
        static readonly string[] massStorageProtocols = { "197", "220" };

        public static bool UseDBRegDLLForThisProtocol(string id) { return massStorageProtocols.Contains(id); }
    }
}

namespace PWGVEHICLELIST
{
    public struct s_VEHICLE
    {
        public string Brand, Model, ModelDesc, Engine, HP, ECUModel, ECUVersion, DBDiff, CambioDBDiff, CambioType, CambioModel, Protocol;
    }

    public struct s_VEHICLE_FILE
    {
        public string Group;
        public List<s_VEHICLE> Vehicles;
        public s_VEHICLE_FILE(string group) { Group = group; Vehicles = new List<s_VEHICLE>(); }
    }

    public class PWGVehicleList
    {
        public string DefaultListFileExt { get { return ".vhl"; } }
        public string DefaultCustomSuffix { get { return "_custom"; } }

        static readonly System.Reflection.FieldInfo[] fields = typeof(s_VEHICLE).GetFields();

        /// <summary>Reads the list; a missing file gives an empty list and a non-zero result.</summary>
        public int LoadFromFile(string path, ref s_VEHICLE_FILE file)
        {
            file.Vehicles = new List<s_VEHICLE>();
            if (!File.Exists(path)) return 1;
            foreach (string line in File.ReadAllLines(path).Where(l => l.Trim() != "" && !l.StartsWith("#")))
            {
                string[] parts = line.Split(';');
                object v = new s_VEHICLE();
                for (int i = 0; i < fields.Length; i++) fields[i].SetValue(v, i < parts.Length ? parts[i].Trim() : "");
                file.Vehicles.Add((s_VEHICLE)v);
            }
            return 0;
        }

        public void SaveToFile(string path, s_VEHICLE_FILE file)
        {
            File.WriteAllLines(path, file.Vehicles.Select(v => string.Join(";", fields.Select(f => (string)f.GetValue(v)))));
        }
    }
}
