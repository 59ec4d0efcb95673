namespace DataStore.CsvImport
{
    /// <summary>
    /// The column delimiter of the CSV and text scan logs, stored as its int value in
    /// DataStore.AssemblySettings.CsvColumnDelimeneter.
    /// </summary>
    public enum EDelimeter
    {
        comma = 0,
        tab = 1
    }
}
