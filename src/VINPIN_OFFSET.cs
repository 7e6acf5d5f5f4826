namespace LordeFen
{

    public enum VINPIN_OFFSET
    {
        SIZE = 128,
        VERSION = 32,
        VERSION_LENGHT = 2,
        CODFILE = 44,
        CODFILE_LENGHT=2,
        CKS = 46,
        CKS_LENGHT = 2,
        /// <summary>
        /// VIN fills bytes 48–64, PIN 65–69 and MARKER 70–73, all within SIZE.
        /// </summary>
        VIN = 48,
        VIN_LENGHT = 17,
        PIN = 65,
        PIN_LENGHT = 5,
        MARKER = 70,
        MARKER_LENGHT = 4,
    }
}
