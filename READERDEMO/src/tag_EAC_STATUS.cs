using System.Runtime.InteropServices;

namespace READERDEMO
{
    /// <summary>
    /// Extended-access-control status filled by IDocReader.RFID_ContinueReadingDataGroupsProcess.
    /// Its fields are not part of this program (no caller reads them), so the record is declared
    /// without them, packed like the other records.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tag_EAC_STATUS
    {
    }
}
