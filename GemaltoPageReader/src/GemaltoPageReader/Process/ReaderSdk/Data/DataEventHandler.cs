/*
 * Gathers everything the reader SDK reports during a scan into one ScanRawResult. The SDK calls
 * DataCallback once per item with a DataType code and an untyped object. The switch sends images
 * to RawImages, PDF417 and MRZ to their decoders, and the RF codeline to a field-by-field copy.
 * Other RF items become named files or string properties of a lazily created RfidData. A range
 * check after the switch sends 1D barcodes to the barcode decoder. Each call also appends the code
 * and time to a timing log, which SaveTmings writes out and resets.
 */
using DalviVia.Readers.Core;
using DalviVia.UI;
using DalviVia.WF.Logging;
using ImageProcessing;
using MMM.Readers;
using MMM.Readers.FullPage;
using MMM.Readers.Modules.RF;
using System;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk.Data
{
    internal class DataEventHandler
    {
        /// <summary>
        /// Both decoders live as long as the handler and write into the same Scan object.
        /// </summary>
        private readonly BarcodePlaginDecoder plaginDecoder = new BarcodePlaginDecoder();
        private readonly MrzDecoder mrzDecoder = new MrzDecoder();
        /// <summary>
        /// This is the only result object of the handler. Every callback adds to it or overwrites
        /// parts of it, and nothing here replaces it.
        /// </summary>
        internal ScanRawResult Scan { get; } = new ScanRawResult();

        /// <summary>
        /// The timing text starts as the header and grows by one line per callback until SaveTmings
        /// resets it.
        /// </summary>
        private string timings = timingHeader;
        private const string timingHeader = "Statistics";
        internal void SaveTmings()
        {
            // This dereferences GlobalLogger.Instance directly, so the logger must exist before
            // timings are saved.
            GlobalLogger.Instance.Info(timings);
            timings = timingHeader;
        }

        internal void DataCallback(DataType code, object obj)
        {
            // Each line is the code name, a tab and the time as minutes:seconds:milliseconds, for
            // example "DT_MRZ" then "04:17:250"; hours are not recorded.
            timings += Environment.NewLine + code.ToString() + "\t" + DateTime.Now.ToString("mm:ss:fff");
            switch (code)
            {
                // Each image code maps to one ImagesType key: BLACK codes go to the Uv keys, IR to
                // Ir and VISIBLE to Normal, and REAR codes use the Back variants.
                case MMM.Readers.FullPage.DataType.DT_IMAGE_BLACK_FRONT:
                    CaptureImage(ImagesType.Uv, obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_IMAGE_BLACK_REAR:
                    CaptureImage(ImagesType.UvBack, obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_IMAGE_IR_FRONT:
                    CaptureImage(ImagesType.Ir, obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_IMAGE_IR_REAR:
                    CaptureImage(ImagesType.IrBack, obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_IMAGE_VISIBLE_FRONT:
                    CaptureImage(ImagesType.Normal, obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_IMAGE_VISIBLE_REAR:
                    CaptureImage(ImagesType.NormalBack, obj);
                    break;
                // PDF417 and MRZ are decoded by the helper classes, which catch and log their own
                // failures.
                case MMM.Readers.FullPage.DataType.DT_PDF417:
                    HandlePdf417(obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_MRZ:
                    HandleMrz(obj);
                    break;
                // The RF codeline arrives as CodelineData and is copied into RfidData, not into
                // Scan.Mrz.
                case MMM.Readers.FullPage.DataType.DT_RF_CODELINE:
                    HandleRfidData(obj);
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_PORTRAIT:
                case MMM.Readers.FullPage.DataType.DT_RF_SIGNATURE_OR_USUAL_SIGN:
                    // Portrait and signature bytes are converted by ImageUtils.ConvertJpg2ToJpg
                    // and stored under the code name plus ".jpg", for example
                    // "DT_RF_PORTRAIT.jpg". A payload that is not a byte array is skipped, though
                    // CreateRfid has already run.
                    CreateRfid();       
                    if (obj is byte[])
                    {
                        Scan.RfidData.Files.Add(
                            string.Format("{0}.jpg", code), 
                            ImageUtils.ConvertJpg2ToJpg(obj as byte[]));
                    }
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_1:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_2:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_3:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_4:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_5:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_6:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_7:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_8:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_9:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_10:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_11:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_12:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_13:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_14:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_15:
                case MMM.Readers.FullPage.DataType.DT_RF_DATA_GROUP_16:
                case MMM.Readers.FullPage.DataType.DT_RF_STEREO_IMAGE_RIGHT:
                case MMM.Readers.FullPage.DataType.DT_RF_STEREO_IMAGE_LEFT:
                case MMM.Readers.FullPage.DataType.DT_RF_STEREO_IMAGE_FOLLOWING_DATA:
                case MMM.Readers.FullPage.DataType.DT_RF_FACE_BIOMETRIC_IMAGE:
                    // Data groups, stereo images and the face image are stored unconverted under
                    // the bare code name, for example "DT_RF_DATA_GROUP_1".
                    CreateRfid();
                    if (obj is byte[])
                    {
                        Scan.RfidData.Files.Add(code.ToString(), obj as byte[]);
                    }
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_DG1_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG2_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG3_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG4_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG5_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG6_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG7_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG8_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG9_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG10_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG11_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG12_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG13_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG14_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG15_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_DG16_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_MSE_KEY_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_SOD_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_CERTIFICATE_PATH_VALIDATION:
                case MMM.Readers.FullPage.DataType.DT_RF_FINGERPRINTS_LOADED:
                case MMM.Readers.FullPage.DataType.DT_RF_PALMPRINTS_LOADED:
                case MMM.Readers.FullPage.DataType.DT_RF_IRISES_LOADED:
                    // Validation results are cast to ValidationCode without a type check and
                    // stored as the enum name, under the code name.
                    CreateRfid();
                    Scan.RfidData.Properties.Add(code.ToString(), ((ValidationCode)obj).ToString());
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_ACTIVE_AUTH_RESULT:
                case MMM.Readers.FullPage.DataType.DT_RF_CHIP_AUTH_RESULT:
                case MMM.Readers.FullPage.DataType.DT_RF_MSE_KEY_AUTH_RESULT:
                    CreateRfid();
                    // Authentication results are stored as the name of their TriState value.
                    Scan.RfidData.Properties.Add(code.ToString(), ((TriState)obj).ToString());
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_FEATURETYPE:
                case MMM.Readers.FullPage.DataType.DT_RF_ACQUISITIONDESCRIPTOR:
                case MMM.Readers.FullPage.DataType.DT_RF_DATEOFBIRTH:
                case MMM.Readers.FullPage.DataType.DT_RF_EXPIRATIONDATE:
                case MMM.Readers.FullPage.DataType.DT_RF_DATEOFEXPIRY:
                case MMM.Readers.FullPage.DataType.DT_RF_FULLNAME:
                case MMM.Readers.FullPage.DataType.DT_RF_HOLDERADDRESS:
                case MMM.Readers.FullPage.DataType.DT_RF_LASTNAME:
                case MMM.Readers.FullPage.DataType.DT_RF_FIRSTNAME:
                case MMM.Readers.FullPage.DataType.DT_RF_DATEOFISSUANCE:
                case MMM.Readers.FullPage.DataType.DT_RF_NATIONALITY:
                case MMM.Readers.FullPage.DataType.DT_RF_ISSUINGAUTHORITY:
                    CreateRfid();
                    // These items are stored as their ToString text, so the exact form, for a date
                    // for example, depends on the type the SDK passes.
                    Scan.RfidData.Properties.Add(code.ToString(), obj.ToString());
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_EIDASISSUINGENTITY:
                    // The eIDAS cases check the payload type first. A payload of another type is
                    // ignored and, unlike the cases above, does not create RfidData.
                    if (obj is EIDASIssuingEntity)
                    {
                        var entity = (EIDASIssuingEntity)obj;
                        CreateRfid();
                        // Only the entity's choice tag is stored.
                        Scan.RfidData.Properties.Add(code.ToString(), entity.EntityChoice.ToString());
                    }
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_EIDASVALIDITYPERIOD:
                    if (obj is EIDASValidityPeriod)
                    {
                        var period = (EIDASValidityPeriod)obj;
                        CreateRfid();
                        // Keys are the code name plus a suffix, such as
                        // "DT_RF_EIDASVALIDITYPERIOD_PeriodChoice". Both the single expiry date
                        // and the range are recorded whatever PeriodChoice says, and a null char
                        // array becomes an empty string.
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"PeriodChoice"}", period.PeriodChoice.ToString());
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"ExpiryDate"}", new string(period.Choice.ExpiryDate));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"PeriodRange"}_{"ExpiryDate"}", new string(period.Choice.PeriodRange.ExpiryDate));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"PeriodRange"}_{"IssuanceDate"}", new string(period.Choice.PeriodRange.IssuanceDate));
                    }
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_EIDAS_PLACE_OF_BIRTH:
                    if (obj is MMM.Readers.FullPage.EIDASGeneralPlace)
                    {
                        var placeOfBirth = (MMM.Readers.FullPage.EIDASGeneralPlace)obj;
                        CreateRfid();
                        // All three place forms (free text, no-info and structured) are recorded
                        // under separate suffixes, whatever GeneralPlaceChoice says.
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"GeneralPlaceChoice"}", placeOfBirth.GeneralPlaceChoice.ToString());
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"FreeTextPlace"}", new string(placeOfBirth.Choice.FreeTextPlace));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"NoPlaceInfo"}", new string(placeOfBirth.Choice.NoPlaceInfo));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"City"}", new string(placeOfBirth.Choice.StructuredPlace.City));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"Country"}", new string(placeOfBirth.Choice.StructuredPlace.Country));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"State"}", new string(placeOfBirth.Choice.StructuredPlace.State));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"Street"}", new string(placeOfBirth.Choice.StructuredPlace.Street));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"ZipCode"}", new string(placeOfBirth.Choice.StructuredPlace.ZipCode));
                    }
                    break;
                case MMM.Readers.FullPage.DataType.DT_RF_EIDAS_PLACE_OF_RESIDENCE:
                    if (obj is MMM.Readers.FullPage.EIDASPlaceOfResidence)
                    {
                        var placeOfResidence = (MMM.Readers.FullPage.EIDASPlaceOfResidence)obj;
                        CreateRfid();
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"ResidenceChoice"}", placeOfResidence.ResidenceChoice.ToString());
                        // The single-residence fields use the same suffixes as the place of birth,
                        // but under this code.
                        var single = placeOfResidence.Choice.Residence;
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"GeneralPlaceChoice"}", single.GeneralPlaceChoice.ToString());
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"FreeTextPlace"}", new string(single.Choice.FreeTextPlace));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"NoPlaceInfo"}", new string(single.Choice.NoPlaceInfo));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"City"}", new string(single.Choice.StructuredPlace.City));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"Country"}", new string(single.Choice.StructuredPlace.Country));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"State"}", new string(single.Choice.StructuredPlace.State));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"Street"}", new string(single.Choice.StructuredPlace.Street));
                        Scan.RfidData.Properties.Add(
                            $"{code}_{"ZipCode"}", new string(single.Choice.StructuredPlace.ZipCode));
                        // Each entry of the multiple-residence list adds eight keys with its index
                        // after the code, such as "DT_RF_EIDAS_PLACE_OF_RESIDENCE_0_City" for the
                        // first. These come in addition to the single-residence keys above.
                        for (int i = 0; i < placeOfResidence.Choice.MultipleResidences.Residences.Length; i++)
                        {
                            single = placeOfResidence.Choice.MultipleResidences.Residences[i];
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"GeneralPlaceChoice"}", single.GeneralPlaceChoice.ToString());
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"FreeTextPlace"}", new string(single.Choice.FreeTextPlace));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"NoPlaceInfo"}", new string(single.Choice.NoPlaceInfo));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"City"}", new string(single.Choice.StructuredPlace.City));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"Country"}", new string(single.Choice.StructuredPlace.Country));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"State"}", new string(single.Choice.StructuredPlace.State));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"Street"}", new string(single.Choice.StructuredPlace.Street));
                            Scan.RfidData.Properties.Add(
                                $"{code}_{i}_{"ZipCode"}", new string(single.Choice.StructuredPlace.ZipCode));
                        }
                    }
                    break;
            }
            // This check runs after the switch for every code and relies on the numeric order of
            // DataType: every value from DT_BARCODE to DT_POSTNET inclusive, plus DT_GS1_DATABAR,
            // counts as a 1D barcode.
            if ((code >= MMM.Readers.FullPage.DataType.DT_BARCODE && code <= MMM.Readers.FullPage.DataType.DT_POSTNET)
                || code == MMM.Readers.FullPage.DataType.DT_GS1_DATABAR)
            {
                HandleBarcode1D(obj);
            }
        }

        private void HandleBarcode1D(object obj) 
        {
            // A payload that is not PluginData is ignored without logging, here and in the PDF417
            // handler.
            if (obj is PluginData plugData)
            {
                plaginDecoder.Handle1D(Scan, plugData);
            }
        }

        private void HandlePdf417(object obj)
        {
            if (obj is PluginData plugData)
            {
                plaginDecoder.HandlePdf417(Scan, plugData);
            }
        }

        private void HandleMrz(object obj)
        {
            // MRZ read optically also arrives as CodelineData but goes to MrzDecoder, which fills
            // Scan.Mrz.
            if (obj is CodelineData mrzData)
            {
                mrzDecoder.HandleMrz(Scan, mrzData);
            }
        }

        private void HandleRfidData(object obj)
        {
            if (obj is CodelineData mrzData)
            {
                CreateRfid();
                var rfid = Scan.RfidData;
                // The raw codeline text is kept as reported, without the carriage-return
                // replacement that MrzDecoder applies.
                rfid.RfidRawData = mrzData.Data;
                rfid.CodelineValidationResult = mrzData.CodelineValidationResult.ToString();
                // Dates are joined as year-month-day, with no zero padding and no century
                // conversion: Year 90, Month 1, Day 5 gives "90-1-5".
                rfid.DateOfBirth = $"{mrzData.DateOfBirth.Year}-{mrzData.DateOfBirth.Month}-{mrzData.DateOfBirth.Day}";
                rfid.DocId = mrzData.DocId;
                rfid.DocNumber = mrzData.DocNumber;
                rfid.DocType = mrzData.DocType;        
                rfid.ExpiredDocumentFlag = mrzData.ExpiredDocumentFlag;
                rfid.ExpiryDate = $"{mrzData.ExpiryDate.Year}-{mrzData.ExpiryDate.Month}-{mrzData.ExpiryDate.Day}";
                rfid.Forename = mrzData.Forename;
                rfid.Forenames = mrzData.Forenames;
                rfid.ImageSource = mrzData.ImageSource;
                rfid.IssuingState = mrzData.IssuingState;
                rfid.Line1 = mrzData.Line1;
                rfid.Line2 = mrzData.Line2;
                rfid.Line3 = mrzData.Line3;
                rfid.LineCount = mrzData.LineCount;
                rfid.Nationality = mrzData.Nationality;
                rfid.OptionalData1 = mrzData.OptionalData1;
                rfid.OptionalData2 = mrzData.OptionalData2;
                rfid.SecondName = mrzData.SecondName;
                rfid.Sex = mrzData.Sex;
                rfid.Surname = mrzData.Surname;
            }
        }

        internal void CaptureImage(ImagesType key, object bmp)
        {
            // The cast throws InvalidCastException for anything other than a Bitmap. DataCallback
            // does not catch it, so it reaches whoever invoked the callback.
            Scan.RawImages[key] = new RawImage((System.Drawing.Bitmap)bmp);
        }
        
        private void CreateRfid()
        {
            // RfidData is created on the first RF item only, so it stays null for scans with no
            // chip data, and later items add to the same instance.
            if (Scan.RfidData == null)
            {
                Scan.RfidData = new RfidData();
            }
        }
    }
}
