namespace SolvaRio.Authentication
{
    /// <summary>
    /// Kinds of test. AuthenticationTestResult casts a catalogue code straight to this type, so a
    /// member that has a test in the catalogue carries that test's code from TestConst. The three
    /// comparisons of code data with the scanned document have no test in the catalogue; they get
    /// codes in the unused 70000 group.
    /// </summary>
    public enum AuthenticationTestType
    {
        TemplateMatch = TestConst.TemplateMatch,
        InvalidData = TestConst.DocumentData,
        DocumentCrossmatch = TestConst.CrossMatch,
        UVFluorescence = TestConst.UVGeneral,
        IRFluorescence = TestConst.IR,
        VoidPattern = TestConst.VoidMark,
        OtherValidation = 70001,
        BarcodeMatch = 70002,
        IdCompare = 70003,
    }
}
