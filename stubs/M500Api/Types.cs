// Stands in for the data holders of the E-Seek M500 device API (namespace M500.api): the barcode,
// magnetic-stripe and version records CM500api fills, and the event callback type. Only the members
// DalviVia.EseekM500 reads.
namespace M500.api
{
    /// <summary>
    /// The device's event callback: receives the event code (20 card in, 21 card out, 2 magnetic
    /// stripe, 4 barcodes, 5 visible images, 6 IR images, 7 UV images; negative codes are errors).
    /// </summary>
    public delegate void M500EventCallback(int iEvent);

    /// <summary>
    /// The barcode record of the last scan, filled by CM500api.UpdateBcData.
    /// </summary>
    public class M500_BC
    {
        /// <summary>
        /// How the card lay in the scanner, as read from its barcode: 1 front up, 2 front up turned
        /// 180 degrees, 3 back up, 4 back up turned 180 degrees.
        /// </summary>
        public int iOrient;
    }

    /// <summary>
    /// The magnetic-stripe record of the last scan, filled by CM500api.UpdateMag.
    /// </summary>
    public class M500_DATA
    {
        /// <summary>Track 1, 2 and 3 as the head read them; empty when a track holds nothing.</summary>
        public byte[] aryT1 = new byte[0];

        public byte[] aryT2 = new byte[0];

        public byte[] aryT3 = new byte[0];
    }

    /// <summary>
    /// The version record of the device, filled by CM500api.UpdatVer.
    /// </summary>
    public class M500_VER
    {
        /// <summary>The unit's serial number; 0 when the device reports none.</summary>
        public ulong EsSerNum;
    }
}
