/*
 * Collects one visitor record from either a scanned ID card or manual entry, plus credit card data
 * and images, and stores it as an access log entry. A constructor seeds the record: identity
 * fields from a Card with AuthType "Id", or an empty "Manual" record. OnDataLoaded then routes
 * scanner images or card data according to currentPage, while the view supplies holder name, card
 * number digits and the on-screen gray bar. Submit names the image files, builds the gray-barred
 * card summary if needed, copies view and property values into Entry through RefreshEntity, queues
 * the entry with DataProcessor and hands the images to ImageSaver. Entry, the stored image bytes,
 * the cc name fields and IsCreditCardScanned are shared state across these steps.
 */
#region

using SELVARIA.Shared;
using CustomHotkeyControl;
using DataStore;
using DataStore.Cryptography;
using DataStore.DatabaseSqlExpress;
using DalviVia.Configuration.WizzForms;
using DalviVia.EseekImageScanner;
using DalviVia.UI.Notifications;
using DalviVia.Utils.Saving.NormalFormat;
using DalviVia.WF.Logging;
using ImageProcessing;
using ImageProcessing.Save;
using Microsoft.Practices.CompositeUI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AssemblySettings = DalviVia.Configuration.WizzForms.AssemblySettings;

#endregion

namespace WizzForms.Controls
{
    public class CardSubmitController : Controller
    {
        private static ApplicationSettings _cfg = ApplicationSettings.Default;
        private static ImageProcessedSettings _imgcfg = ImageProcessedSettings.Default;

        #region Fealds

        /// <summary>
        /// Log record created by the constructors or CreateEmptyEntity, updated by
        /// CreditCardProcessing and RefreshEntity, and queued by Submit; personal text fields are
        /// stored encrypted.
        /// </summary>
        private DataStore.AccessLog Entry;

        private string _firstName;
        private string _middleName;
        private string _lastName;

        /// <summary>
        /// Raw scanner bytes of the ID image, saved unchanged by Submit.
        /// </summary>
        private byte[] idImage;
        /// <summary>
        /// JPEG bytes of the credit card summary image, produced in Submit from View.CcSumImage.
        /// </summary>
        private byte[] ccImage;

        /// <summary>
        /// Card holder names, taken from scanned Card data or split from View.CardHolderName by
        /// FillCardCreditName.
        /// </summary>
        private string ccFirstName;
        private string ccLastName;

        // current page on IdForm
        public TabeName currentPage = TabeName.IdCard;

        //if flag is false, credit card was entered manually
        private bool IsCreditCardScanned = false;

        // Original image byte stream
        private byte[] _originalCreditCardImageBytes = null;

        // CreditCardInterface
        public CreditCardInterface View
        {
            get;
            set;
        }

        #endregion

        #region Common Form Property

        /// <summary>
        /// Label text set to the Id or Manual variant by the constructors and CreateEmptyEntity.
        /// </summary>
        public string Authentication { get; set; }

        /// <summary>
        /// The getter maps null to an empty string, so callers such as NamesComparison and the file
        /// name template see "" rather than null; the setter stores the value as given.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (_firstName == null) return string.Empty;
                return _firstName;
            }
            set
            {
                _firstName = value;
            }
        }

        public string MiddleName
        {
            get
            {
                if (_middleName == null) return string.Empty;
                return _middleName;
            }
            set
            {
                _middleName = value;
            }
        }

        public string LastName
        {
            get
            {
                if (_lastName == null) return string.Empty;
                return _lastName;
            }
            set
            {
                _lastName = value;
            }
        }
        public DateTime? DOB { get; set; }
        /// <summary>
        /// Quoted slashes keep '/' as the separator regardless of culture, so a DOB in March on the
        /// 5th gives "03/05/" plus the two-digit year; null when DOB is unset.
        /// </summary>
        public string strDOB
        {
            get
            {
                if (DOB.HasValue)
                    return DOB.Value.ToString("MM'/'dd'/'yy");
                return null;
            }
        }
        /// <summary>
        /// true for "Male", false for "Female", null when unknown, as mapped by the Card
        /// constructor.
        /// </summary>
        public bool? Gender { get; set; }
        public String Number { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }

        #endregion

        public ApplicationContext Shell { get; set; }

        public List<Comment> Comments { get; set; }

        /// <summary>
        /// Starts a manual entry with no card data.
        /// </summary>
        public CardSubmitController()
        {
            CreateEmptyEntity();
        }

        /// <summary>
        /// A null card falls back to the manual record; otherwise identity fields are copied first
        /// so Entry below is built from the property getters, with names already turned from null
        /// to "".
        /// </summary>
        public CardSubmitController(Card s)
        {
            if (s == null)
            {
                CreateEmptyEntity();
                return;
            }

            this.FirstName = s.FirstName;
            this.MiddleName = s.MiddleName;
            this.LastName = s.LastName;
            this.DOB = s.Birthdate;
            this.Number = s.Number;

            // Exact, case-sensitive match, so "male" or "M" leaves Gender null.
            if (s.Gender == "Male")
                this.Gender = true;
            else if (s.Gender == "Female")
                this.Gender = false;
            else
                this.Gender = null;

            this.State = s.JurisdictionCodeAbbr;
            this.City = s.City;
            this.Address = s.Address;
            this.Zip = s.PostalCode;

            Authentication = "Authentication - Id";

            // Number, names, city, address and station name are encrypted; the remaining card
            // fields are stored as plain values, and the scan time comes from ExternalConfig
            // rather than the clock.
            Entry = new DataStore.AccessLog
            {
                Number = Number.Encrypt(),
                IIN = s.IIN,
                TimeScan = ExternalConfig.ScanTime,
                AuthType = "Id",
                FirstName = FirstName.Encrypt(),
                LastName = LastName.Encrypt(),
                MiddleName = MiddleName.Encrypt(),
                Gender = Gender,
                Birthdate = DOB,
                HairColor = s.HairColor,
                EyeColor = s.EyesColor,
                Weight = s.Weight,
                Country = s.Country,
                City = City.Encrypt(),
                Address = Address.Encrypt(),
                PostalCode = Zip,
                JurisdictionCode = State,
                ExpirationDate = s.ExpirationDate,
                IssuedDate = s.IssueDate,
                IssuedBy = s.IssuedBy,
                Phone = s.Phone,
                Email = s.Email,
                ClassOfDriversLicense = s.ClassOfDriversLicense,
                StationName = AssemblySettings.Default.NameStation.Encrypt()
            };
        }

        /// <summary>
        /// Replaces Entry with a fresh manual record stamped with the current time; only DOB and
        /// Authentication are reset, so names, number and address keep whatever values they hold.
        /// </summary>
        public void CreateEmptyEntity()
        {
            Entry = new AccessLog
            {
                AuthType = "Manual",
                TimeScan = DateTime.Now,
                StationName = AssemblySettings.Default.NameStation.Encrypt()
            };
            DOB = null;

            Authentication = "Authentication - Manual";
        }

        /// <summary>
        /// EseekCardReaderResult carries an image and Card carries credit card data; any other type
        /// is ignored. Any exception lowers the view's topmost flag, is logged and then handed to
        /// ErrorHelper instead of propagating.
        /// </summary>
        public void OnDataLoaded(object data)
        {
            try
            {
                if (data is EseekCardReaderResult)
                {
                    GlobalLogger.Instance.Info("CardSubmitController.OnDataLoaded() - EseekCardReaderResult");
                    documnentImageProcessing(data as EseekCardReaderResult);
                    GlobalLogger.Instance.Info("CardSubmitController.OnDataLoaded() - EseekCardReaderResult - ok");
                }
                else if (data is Card)
                {
                    GlobalLogger.Instance.Info("CardSubmitController.OnDataLoaded() - Card");
                    // Set before processing, so the card counts as scanned even if
                    // CreditCardProcessing throws.
                    IsCreditCardScanned = true;
                    CreditCardProcessing(data as Card);
                    GlobalLogger.Instance.Info("CardSubmitController.OnDataLoaded() - Card - ok");
                }
            }
            catch (Exception ex)
            {
                View.TopMostWindow = false;
                GlobalLogger.Instance.Exception(ex, "", "OnDataLoaded");
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(ex);
            }
        }

        public static bool isActive = false;

        /// <summary>
        /// Which image the bytes belong to depends on currentPage: ID bytes are kept for saving,
        /// credit card bytes are kept as the unmodified original that ApplyGrayBarToCCSummary
        /// redraws from. Any other page value drops the image.
        /// </summary>
        private void documnentImageProcessing(EseekCardReaderResult data)
        {
            var bytes = data.GetImage();

            using (var mem = new MemoryStream(bytes))
            {
                switch (currentPage)
                {
                    case TabeName.IdCard:
                        idImage = bytes;
                        View.IdImage = new Bitmap(mem);
                        break;

                    case TabeName.CreditCard:
                        _originalCreditCardImageBytes = bytes;
                        View.CcImage = new Bitmap(mem);
                        View.ShowCCGrayBar();
                        break;
                }
            }
        }

        /// <summary>
        /// Patterns are tried in turn and the first key whose pattern matches is returned, or ""
        /// when none do. Example: "4111111111111111" fits none of the prefix patterns, then matches
        /// VISA's 4 followed by 12 or 15 more digits, giving "VISA". A null number makes
        /// Regex.IsMatch throw.
        /// </summary>
        public string GeyTypeCreditCard(string number)
        {
            Dictionary<string, string> cardType = new Dictionary<string, string>
            {
                { "Electron", "^(4026|417500|4405|4508|4844|4913|4917)\\d+$"},
                { "Maestro", "^(5018|5020|5038|5612|5893|6304|6759|6761|6762|6763|0604|6390)\\d+$"},
                { "Dankort", "^(5019)\\d+$"},
                { "InterPayment", "^(636)\\d+$"},
                { "UnionPay", "^(62|88)\\d+$"},

                { "VISA", "^4[0-9]{12}(?:[0-9]{3})?$"},
                { "MasterCard", "^5[1-5][0-9]{14}$"},
                { "American Express", "^3[47][0-9]{13}$"},
                { "Diners Club", "^3(?:0[0-5]|[68][0-9])[0-9]{11}$"},
                { "Discover", "^6(?:011|5[0-9]{2})[0-9]{12}$"},
                { "JCB", "^(?:2131|1800|35\\d{3})\\d{11}$"}
            };

            foreach (KeyValuePair<string, string> item in cardType)
            {
                var regex = new Regex(item.Value);
                if (regex.IsMatch(number))
                    return item.Key;
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills the view and the cc name fields from scanned card data; the card's creation time
        /// is stored on Entry and later used to name the card image file.
        /// </summary>
        private void CreditCardProcessing(Card card)
        {
            GlobalLogger.Instance.Info("CardSubmitController.CreditCardProcessing()");

            Entry.CrCardTimeScan = card.Created;
            View.CardHolderName = card.FullName;
            ccFirstName = card.FirstName;
            ccLastName = card.LastName;
            View.CreditCardType = GeyTypeCreditCard(card.Number);
            View.Last4CreditNumber = getLast4Digit(card.Number);
            View.CCInfoLabelText = "Place credit card face down and Press  <Capture>";

            GlobalLogger.Instance.Info("CardSubmitController.CreditCardProcessing() - ok");
        }

        #region Getters

        /// <summary>
        /// Return last 4 digit credit card number
        /// </summary>
        /// <param name="number">String that contain credit card number</param>
        /// <returns>Last 4 digit credit card number</returns>
        public string getLast4Digit(string number)
        {
            // Returns "" for null, empty or numbers shorter than 5 characters. Example:
            // "4111111111111111" gives "1111", "12345" gives "2345", "1234" gives "".
            if (string.IsNullOrEmpty(number)) return string.Empty;
            int length = number.Length;
            if (length < 5)
                return string.Empty;
            return number.Substring(length - 4);
        }

        /// <summary>
        /// True when the number is missing or both first and last names are empty; either name
        /// alone is enough.
        /// </summary>
        public bool IsEmtpyImportantFields()
        {
            return (string.IsNullOrEmpty(Number) || (string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(FirstName)));
        }

        /// <summary>
        /// Removes, rather than replaces, characters that Windows forbids in file names, so "a:b?c"
        /// becomes "abc". A null str throws on the first Replace.
        /// </summary>
        public string GetValidateName(string str)
        {
            var invalidChars = new string[] { @"\", "|", "/", "*", "?", ":", "<", ">", "\"" };
            foreach (string ch in invalidChars)
                str = str.Replace(ch, "");

            return str;
        }

        /// <summary>
        /// Returns "" when no ID image is shown, which Submit treats as no ID file; the name is
        /// timed by Entry.TimeScan and prefixed with "id_".
        /// </summary>
        private string GetIdImageFileName()
        {
            if (View.IdImage == null)
            {
                return string.Empty;
            }

            var time = Entry.TimeScan;
            var fileTemplate = new FileNameTempate(FirstName, LastName, Number);

            return "id_" + GetImageFileName(fileTemplate, time);
        }

        /// <summary>
        /// Uses the card scan time when one was recorded, otherwise the current time; for manual
        /// entry the holder name is split first so the template gets cc names.
        /// </summary>
        private string GetCcImageFileName()
        {
            if (View.CcImage == null)
            {
                return string.Empty;
            }

            var time = (Entry.CrCardTimeScan.HasValue) ? Entry.CrCardTimeScan.Value : DateTime.Now;

            if (!IsCreditCardScanned)
                FillCardCreditName();

            var fileTemplate = new FileNameTempate(ccFirstName, ccLastName, View.Last4CreditNumber);

            return "cc_" + GetImageFileName(fileTemplate, time);
        }

        /// <summary>
        /// The template is marked as a credit card name and built before its pattern is read.
        /// Placeholder {0} gets a day-first 24-hour time and the TimeAMPM token a month-first
        /// 12-hour time with the culture's AM/PM designator; a time of 14:05:09 gives "_14-05-09"
        /// and "_020509PM" endings. Image type tokens are dropped, then forbidden file characters
        /// are stripped.
        /// </summary>
        private string GetImageFileName(FileNameTempate ft, DateTime dt)
        {
            ft.isCreditCardInt = true;
            ft.NameConstruct();
            string timeFormated = dt.ToString("dd-MM-yyyy_HH-mm-ss");
            string timeFormatedAmPm = dt.ToString("MM-dd-yyyy_hhmmsstt");

            string nameImageFile = String.Format(ft.GetFileName(), timeFormated)
                .Replace("TimeAMPM", timeFormatedAmPm)
                .Replace("StartWithImageType", string.Empty)
                .Replace("EndWithImageType", string.Empty);

            return GetValidateName(nameImageFile);
        }

        /// <summary>
        /// Splits the fields of the card and fill FirstName and LastName Properties.
        /// </summary>
        private void FillCardCreditName()
        {
            // Both names are cleared first, so an empty holder name leaves them "". Letters before
            // the first non-letter form the first name and every later letter joins the last name,
            // with non-letters dropped: "AB CD-EF" gives "AB" and "CDEF", and a leading space
            // gives an empty first name.
            ccLastName = string.Empty;
            ccFirstName = string.Empty;

            if (string.IsNullOrEmpty(View.CardHolderName))
                return;
            Boolean name = true;
            for (int i = 0; i < View.CardHolderName.Length; i++)
            {
                if (Char.IsLetter(View.CardHolderName[i]))
                {
                    if (name)
                    {
                        ccFirstName = ccFirstName + View.CardHolderName[i];
                    }
                    else
                    {
                        ccLastName = ccLastName + View.CardHolderName[i];
                    }
                }
                else
                {
                    name = false;
                }
            }

        }

        /// <summary>
        /// Check if the fields from the credit card on credit card form are empty
        /// </summary>
        private bool IsCreditFilesdEmpty()
        {
            // True only when holder name, last four digits and card type are all empty.
            return (string.IsNullOrEmpty(View.CardHolderName) && string.IsNullOrEmpty(View.Last4CreditNumber) &&
                    string.IsNullOrEmpty(View.CreditCardType));
        }

        #endregion

        /// <summary>
        /// Set value on credit card fileds IF credit card was entered manually
        /// </summary>
        private void RefreshEntity()
        {
            //Set value for credit fileds IF user didn't uplod credit card image
            if (!IsCreditCardScanned && !IsCreditFilesdEmpty())
            {
                // A record built from an ID scan becomes Manual when card details were typed in
                // rather than scanned; with no card data, or a scanned card, AuthType stays as set
                // by the constructor.
                Entry.AuthType = "Manual";
            }

            // Values are re-read from the properties at submit time, so edits made after
            // construction reach the record; names are upper-cased before encryption while city
            // and address are not.
            Entry.Number = Number.Encrypt();
            Entry.FirstName = (FirstName != null) ? FirstName.ToUpper().Encrypt() : null;
            Entry.LastName = (LastName != null) ? LastName.ToUpper().Encrypt() : null;
            Entry.MiddleName = (MiddleName != null) ? MiddleName.ToUpper().Encrypt() : null;
            Entry.Gender = Gender;
            Entry.Birthdate = DOB;
            Entry.City = City.Encrypt();
            Entry.Address = Address.Encrypt();
            Entry.JurisdictionCode = State;
            // Card fields come from the view; only the holder name is upper-cased and encrypted,
            // while last four digits and card type are stored plain.
            Entry.CardHolderName = (View.CardHolderName != null) ? View.CardHolderName.ToUpper().Encrypt() : null;
            Entry.CreditCardNumberLast4 = View.Last4CreditNumber;
            Entry.CreditCardType = View.CreditCardType;
        }

        /// <summary>
        /// Submit data in the database
        /// </summary>
        public void Submit()
        {
            // File names are computed before the images are collected because GetCcImageFileName
            // may fill the cc name fields; the plain names key the image dictionary, while the
            // encrypted names, or "" when no image exists, go into the queued entry.
            GlobalLogger.Instance.Info("CardIssuingService.Submit()");

            Dictionary<string, byte[]> images = new Dictionary<string, byte[]>(2);

            string nameIdImageFile = GetIdImageFileName();
            string nameCcImageFile = GetCcImageFileName();
            string idImageFileName = (string.IsNullOrEmpty(nameIdImageFile)) ? string.Empty : nameIdImageFile.Encrypt();
            string ccImageFileName = (string.IsNullOrEmpty(nameCcImageFile)) ? string.Empty : nameCcImageFile.Encrypt();

            if (View.IdImage != null)
            {
                images.Add(nameIdImageFile, idImage);
            }
            // An existing summary image is encoded as JPEG; otherwise one is generated from the
            // original card bytes, and nothing is added if that also yields no image.
            if (View.CcSumImage != null)
            {
                using (var mem = new MemoryStream())
                {
                    View.CcSumImage.Save(mem, ImageFormat.Jpeg);
                    ccImage = mem.ToArray();
                }

                images.Add(nameCcImageFile, ccImage);
            }
            else
            {
                ApplyGrayBarToCCSummary();
                if (View.CcSumImage != null)
                {
                    using (var mem = new MemoryStream())
                    {
                        View.CcSumImage.Save(mem, ImageFormat.Jpeg);
                        ccImage = mem.ToArray();
                    }
                    images.Add(nameCcImageFile, ccImage);
                }
            }

            // Runs after the card image work so the record picks up the final view values.
            RefreshEntity();

            DataProcessor.Instance.Add(new NewEntry
            {
                log = Entry,
                NameImageId = idImageFileName,
                NameImageCreditCard = ccImageFileName
            });

            // ImageSaver is called only when at least one image was collected.
            if (images.Count > 0)
            {
                ImageSaver.SaveImageByCreditCardInterface(images);
            }
            NotificationManager.Instance.NotifyInfo("Operation completed", "");

            GlobalLogger.Instance.Info("CardIssuingService.Submit() - ok");
        }

        /// <summary>
        /// Applies gray bar to CC Summary image based on gray bar position. Result is saved into CcSummaryImage
        /// </summary>
        public void ApplyGrayBarToCCSummary()
        {
            // Without original card bytes there is nothing to redraw and the current summary image
            // is left as it is.
            if (_originalCreditCardImageBytes == null)
            {
                return;
            }

            using (MemoryStream memory = new MemoryStream(_originalCreditCardImageBytes))
            {
                // Each call decodes a fresh bitmap from the original bytes, so repeated calls
                // never stack gray bars.
                Bitmap bitmap = new Bitmap(memory);

                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    //Calc percents
                    float widthPercentRatio = bitmap.Width / 100.00f;
                    float heightPercentRatio = bitmap.Height / 100.00f;

                    // The bar position is measured in percent of the on-screen picture box, so it
                    // covers the same relative area on the full-resolution image. Example: a
                    // 1000x600 image with a bar at 10%, 50%, size 80% by 10% fills pixels from
                    // (100, 300), 800 wide and 60 high.
                    RectangleF grayBarPercentRectangle = GetGrayBarPercentRectangleF();

                    //Convert percents to pixels
                    RectangleF grayBarRectangle = new RectangleF(
                    grayBarPercentRectangle.X * widthPercentRatio,
                    grayBarPercentRectangle.Y * heightPercentRatio,
                    grayBarPercentRectangle.Width * widthPercentRatio,
                    grayBarPercentRectangle.Height * heightPercentRatio);

                    graphics.FillRectangle(Brushes.DimGray, grayBarRectangle);
                    graphics.Save();
                }

                // The previous summary bitmap is disposed before the new one replaces it.
                if (View.CcSumImage != null)
                {
                    View.CcSumImage.Dispose();
                    View.CcSumImage = null;
                }

                View.CcSumImage = bitmap;
            }
        }

        /// <summary>
        /// Returns the position of a gray bar in percents
        /// </summary>
        /// <returns></returns>
        private RectangleF GetGrayBarPercentRectangleF()
        {
            //CC Image picturebox rectangle size
            Size creditCardImageSize = View.CreditCardImage.Size;

            //Gray bar size
            Size grayBarSize = View.GrayBarPanel.Size;

            //Gray bar location relative to CC image picturebox. 
            //setter calculates it's absolute location first and then makes it relative for image picturebox
            Point grayBarLocation = View.CreditCardImage.PointToClient(View.GrayBarPanel.Parent.PointToScreen(View.GrayBarPanel.Location));

            //PercentX = gray bar X pixel location relative to CC image picturebox
            float percentX = (float)grayBarLocation.X / creditCardImageSize.Width * 100.00f;
            //PercentY = gray bar Y pixel location relative to CC image picturebox
            float percentY = (float)grayBarLocation.Y / creditCardImageSize.Height * 100.00f;
            //PercentW = gray bar width relative to CC image width
            float percentW = (float)grayBarSize.Width / creditCardImageSize.Width * 100.00f;
            //PercentH = gray bar height relative to CC image width
            float percentH = (float)grayBarSize.Height / creditCardImageSize.Height * 100.00f;

            // Example: a 400x250 picture box with a 320x25 bar at (40, 125) gives X 10, Y 50, W
            // 80, H 10. A zero-size picture box yields infinite or NaN percentages rather than an
            // exception.
            return new RectangleF(percentX, percentY, percentW, percentH);
        }

        /// <summary>
        /// Callback for button that check commens
        /// </summary>
        public void CheckComments()
        {
            try
            {
                // No lookup without a number; comments are fetched by number and state and kept in
                // Comments.
                if (string.IsNullOrEmpty(Number))
                    return;

                Comments = DataProcessor.Instance.GetComments(Number, State);

                // A null result leaves the button state unchanged; errors go to ErrorHelper
                // instead of propagating.
                if (Comments == null)
                    return;

                View.EnableCommentsButton(Comments.Count > 0);
            }
            catch (Exception ex)
            {
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(ex);
            }
        }

        /// <summary>
        /// Convert first and last name fileds to one fiels and compare it with CardHolderName field
        /// 
        /// </summary>
        public void NamesComparison()
        {
            // Re-splits the holder name, so ccFirstName and ccLastName here always come from the
            // view text, even for a scanned card.
            FillCardCreditName();

            // Valid only when the holder name contains both names, compared case-sensitively, and
            // the split names equal them ignoring case. Example: holder "AB CD" with names "AB"
            // and "CD" passes; first name "ab" fails Contains; holder "AB X CD" splits to "AB" and
            // "XCD" and fails. A null holder name throws.
            if (!View.CardHolderName.Contains(FirstName) || !View.CardHolderName.Contains(LastName) || !string.Equals(FirstName, ccFirstName, StringComparison.InvariantCultureIgnoreCase) || !string.Equals(LastName, ccLastName, StringComparison.InvariantCultureIgnoreCase))
            {
                View.SetInvalidStateName();
            }
            else
            {
                View.ResetInvalidStateName();
            }

        }
    }
}
