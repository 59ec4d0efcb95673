/*
 * Turns an optically read MRZ codeline into the MrzData of a ScanRawResult. It extracts the
 * personal number from the second line, wraps the SDK data in CodelineDataExtension, builds dates
 * of birth and expiry through DateUtils and runs the checksum validation, then copies the fields.
 * Any exception sets Mrz to null. A codeline of 0 to 14 characters leaves Mrz untouched.
 */
using DalviVia.Readers.Core;
using DalviVia.Readers.Gemalto.Utils.Mrz;
using DalviVia.WF.Logging;
using MMM.Readers;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk.Data
{
    internal class MrzDecoder
    {
        internal void HandleMrz(ScanRawResult scan, CodelineData data) 
        {
            try
            {
                // The personal number comes from Line2 alone and is used both in the extension and
                // as PersonNumber.
                var personalNum = AdditionalMmm.getPersonalNumber(data.Line2);
                // pass to custom codeline data
                var codeline = new CodelineDataExtension(data, personalNum);
                // calculation of date of birth by MRZ
                System.DateTime? dobValue = null;
                // A date is built only when the year is not negative and month and day are
                // positive; otherwise it stays null. A value such as month 2, day 31 passes this
                // test but makes the DateTime constructor throw, which sends the whole MRZ to the
                // catch.
                if (codeline.DateOfBirth.Year >= 0 && codeline.DateOfBirth.Month > 0 && codeline.DateOfBirth.Day > 0)
                {
                    dobValue = new System.DateTime(
                    DateUtils.Convert2DigitsDob(codeline.DateOfBirth.Year),
                    codeline.DateOfBirth.Month,
                    codeline.DateOfBirth.Day);
                }
                // calculation of expDate if exists
                System.DateTime? expiryValue = null;
                if (codeline.ExpiryDate.Year >= 0 && codeline.ExpiryDate.Month > 0 && codeline.ExpiryDate.Day > 0)
                {
                    expiryValue = new System.DateTime(
                        DateUtils.Convert2DigitsExpDate(codeline.ExpiryDate.Year),
                        codeline.ExpiryDate.Month,
                        codeline.ExpiryDate.Day);
                }
                // validating mrz chek sums
                var checkSum = MrzValidation.CheckMrz(codeline);
                // A null Data makes this comparison false, so a codeline with no text is still
                // stored. An empty string or up to 14 characters stops here, after the checksum
                // has already been computed.
                if (codeline.Data?.Length <= 14)
                {
                    GlobalLogger.Instance?.Info("ReaderData: MRZ: less than 14 characters has been detected");
                    return;
                }
                // The object is built in full before being assigned, so scan.Mrz changes in one
                // step. RawMrz turns carriage returns into line feeds, so "ABC\rDEF" becomes
                // "ABC\nDEF".
                scan.Mrz = new MrzData()
                {
                    DateOfBirth = dobValue,
                    DocId = codeline.DocId,
                    DocNumber = codeline.DocNumber,
                    DocType = codeline.DocType,
                    DocTypeCode = codeline.DocTypeCode,
                    ExpiryDate = expiryValue,
                    PersonNumber = personalNum,
                    Nationality = codeline.Nationality,
                    Forename = codeline.Forename,
                    Forenames = codeline.Forenames,
                    Gender = codeline.Sex,
                    IssuingState = codeline.IssuingState,
                    SecondName = codeline.SecondName,
                    Surname = codeline.Surname,
                    RawMrz = codeline.Data?.Replace('\r', '\n'),
                    Line1 = codeline.Line1,
                    Line2 = codeline.Line2,
                    Line3 = codeline.Line3,
                    LineCount = codeline.LineCount,
                    MrzOnRearSide = codeline.MrzOnRearSide,
                    OptionalData1 = codeline.OptionalData1,
                    OptionalData2 = codeline.OptionalData2,
                    ValidCheckSum = checkSum
                };
            }
            catch (System.Exception ex)
            {
                GlobalLogger.Instance?.Error("ReaderData: HandleMRZ:" + ex.Message);
                // Clearing Mrz keeps a failed decode from leaving a previously stored MRZ in
                // place.
                scan.Mrz = null;
            }   
        }
    }
}
