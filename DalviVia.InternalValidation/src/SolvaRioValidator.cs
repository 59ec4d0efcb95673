/*
 * Adapts an external authentication service to the validator interfaces, running it locally.
 * Enable creates the service and starts its asynchronous initialization; the continuation checks
 * the host, sets the enabled flag and versions, and reads license data. Callers supply input
 * through SetReader, SetData and AddRawImages, then Submit waits for initialization, builds one
 * scan request from the images, PDF417, MRZ and RFID data, copies what it needs, clears the inputs
 * and starts processing. GetResultsAsync, GetOcrResultAsync and GetFace all await the response
 * held in the current validation state, and ClearResults drops it so the next Submit sends a new
 * request. _sync guards the enabled flag and the two versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SELVARIA.Shared;
using DalviVia.Readers.Core;
using DalviVia.Validation.Common.Abstractions;
using Newtonsoft.Json;
using SolvaRio.Authentication;
using SolvaRio.Authentication.Configuration;
using SolvaRio.Authentication.SDK;

using ReaderType = DalviVia.Readers.Core.ReaderType;
using RfidData = DalviVia.Readers.Core.RfidData;
using ScanResult = SolvaRio.Authentication.ScanResult;
using ValidationEngine = DalviVia.Validation.Common.ValidationEngine;
using Logging = DalviVia.WF.Logging;
using Notifications = DalviVia.UI.Notifications;

namespace DalviVia.InternalValidation
{
    public class SolvaRioValidator : IExternalValidator, IRawDataHandler, IDisposable
    {
        private readonly object _sync = new object();
        /// <summary>
        /// Input images keyed by image type; AddRawImages replaces this dictionary and Clear
        /// empties it in place.
        /// </summary>
        private Dictionary<ImagesType, byte[]> _images = new Dictionary<ImagesType, byte[]>(6);

        private AuthenticationService _validationService;
        /// <summary>
        /// Pending request; while it is non-null Submit returns true without sending again, until
        /// ClearResults resets it.
        /// </summary>
        private ValidationState _currentValidation;
        private bool _isOcr = false;

        private bool _enabled;
        private Version _version;
        private Version _dataVersion;

        private DateTime? _expirationDate;
        private ReaderType _readerType;
        private string _pdf417Str;
        private string _mrz;
        private RfidData _rfid;
        private string _sdkLicenseInfo = null;
        /// <summary>
        /// Static, so error text captured by any instance is visible through SdkInfo on every
        /// instance.
        /// </summary>
        private static string _sdkInfo = null;
        private string _hardwareID = null;

        /// <summary>
        /// Continuation of initialization started by Enable; Submit and WaitForInit block on it.
        /// </summary>
        private Task _initTask;
        /// <summary>
        /// Raw string and images captured at Submit, kept for the OCR result because Clear wipes
        /// the live inputs.
        /// </summary>
        private string _submittedRaw;
        private Dictionary<ImagesType, byte[]> _submittedImages;

        /// <summary>
        /// The logging path comes from ValidationSDKDir and is null if that directory could not be
        /// created.
        /// </summary>
        private AuthenticationService GetAuthenticationService()
        {
            var validationService = new AuthenticationService(
                new AuthenticationServiceSettings
                {
                    IsLocal = true,
                    LoggingDirectoryPath =
                        InternalValidationSettings.ValidationSDKDir
                });
            validationService.ErrorReceived += AuthenticationService_ErrorReceived;
            return validationService;
        }

        private void AuthenticationService_ErrorReceived(object sender, ProcessingError e)
        {
            Logging.GlobalLogger.Instance.Error("Validation ERROR:   " + e?.Text);
            // Error text is kept as SdkInfo only while the validator is not yet enabled, so it
            // holds startup errors, not later processing ones.
            if (!this.Enabled && _validationService != null)
                _sdkInfo = e?.Text;
        }

        public Task<bool> Init { get; private set; }
        public Validation.Common.EGeneralResult Result { get; private set; }
        public string ValidationStatusDetails { get; private set; }
        public string LicenseId { get; set; }
        public ValidationEngine Engine => ValidationEngine.OnBoard;
        public string UpdatesValidationURI => "https://updates.example/downloads/validationsdk/SetupAuthenticationSDK.exe.version";

        public bool IsHostInstalled
        {
            get
            {
                // Reading this creates and subscribes the service if needed, but does not
                // initialize it.
                if (_validationService == null)
                {
                    _validationService = GetAuthenticationService();
                }
                return _validationService.IsHostInstalled;
            }
        }

        public bool Enabled
        {
            get
            {
                lock (_sync)
                    return _enabled;
            }
        }

        public DateTime SdkExpirationDate
        {
            // With no license date yet this reports MaxValue, so the one-month expiry warning
            // cannot fire.
            get { return _expirationDate ?? DateTime.MaxValue; }
        }

        public string SdkLicenseInfo
        {
            get { return _sdkLicenseInfo; }
        }

        public string HardwareID
        {
            get { return _hardwareID; }
        }

        public Version SdkVersion
        {
            get
            {
                lock (_sync)
                    return _version;
            }
        }

        public Version SdkDataVersion
        {
            get
            {
                lock (_sync)
                    return _dataVersion;
            }
        }

        public string SdkInfo
        {
            get => _sdkInfo;
        }

        public void Dispose()
        {
            Disable();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the service under the lock; the next Enable builds a fresh one.
        /// </summary>
        public void Disable()
        {
            lock (_sync)
            {
                if (_validationService != null)
                {
                    Logging.GlobalLogger.Instance.Info("Trying to stop SolvaRio validation SDK.");
                    _validationService.Dispose();
                    _validationService = null;
                    Logging.GlobalLogger.Instance.Info("SolvaRio validation SDK is stopped.");
                }

                if (!_enabled)
                    return;

                _enabled = false;
            }
        }

        /// <summary>
        /// Despite async, nothing here is awaited and the method returns at once; calls are ignored
        /// while already enabled or while an earlier initialization is still running.
        /// </summary>
        public async void Enable()
        {
            if (this.Enabled || (_initTask?.IsCompleted == false))
                return;

            if (_validationService == null)
            {
                _validationService = GetAuthenticationService();
            }

            Logging.GlobalLogger.Instance.Info("Trying to start SolvaRio validation SDK.");
            // ContinueWith runs OnInitCompleted whatever the outcome, and Unwrap makes _initTask
            // finish only after that async continuation has finished, so waiters see the enabled
            // flag and license data.
            this._initTask = _validationService.InitializeAsync().ContinueWith(this.OnInitCompleted).Unwrap();
        }

        public void WaitForInit()
        {
            _initTask?.Wait();
        }

        private async Task OnInitCompleted(Task initTsk)
        {
            // Inspects the InitializeAsync task itself; the service is kept, but the validator
            // stays disabled on cancel or fault.
            switch (initTsk.Status)
            {
                case TaskStatus.Canceled:
                    Logging.GlobalLogger.Instance.Error("SolvaRio Validation SDK initialization is canceled.");
                    break;
                case TaskStatus.Faulted:
                    var sb = new StringBuilder("Failed to start SolvaRio validation SDK.");
                    // When an inner exception exists, every inner exception is listed, not just
                    // the first.
                    if (initTsk.Exception?.InnerException != null)
                    {
                        sb.AppendLine("Errors:");
                        foreach (var ex in initTsk.Exception.InnerExceptions)
                        {
                            sb.AppendLine(ex.ToString());
                        }
                    }
                    Logging.GlobalLogger.Instance.Error(sb.ToString());
                    break;
                // Initialization completed, so the host is queried.
                default:
                    var hostDetails = await _validationService.CheckAuthenticationHostAsync();
                    // Enabled is set only when the host reports a connection; the license is still
                    // queried when it does not.
                    if (hostDetails != null && hostDetails.IsConnected)
                    {
                        Notifications.NotificationManager.Instance.NotifyInfo("Authentication is ready!", "");
                        Logging.GlobalLogger.Instance.Info("Authentication is ready!");
                        lock (_sync)
                        {
                            _enabled = true;
                            // A version string that does not parse leaves the previous value
                            // unchanged.
                            if (System.Version.TryParse(hostDetails.HostVersion, out Version tempVersion))
                                this._version = tempVersion;
                            if (System.Version.TryParse(hostDetails.DataVersion, out Version tmpDataVersion))
                                this._dataVersion = tmpDataVersion;
                        }

                        string none = "none";
                        Logging.GlobalLogger.Instance.Info("DalviVia.net Authentication: Engine v." + (hostDetails.HostVersion ?? none) +
                                                          "; Data v." + (hostDetails.DataVersion ?? none));
                    }

                    var license = await _validationService.CheckLicenseAsync(new LicenseInfo());
                    this._expirationDate = license.ExpirationDate;
                    this._sdkLicenseInfo = license.Status.ToString();
                    Logging.GlobalLogger.Instance.Info($"DalviVia.net Authentication: ExpirationDate {license.ExpirationDate}; Status {license.Status}");
                    this._hardwareID = license.HadrwareId;
                    // A hardware id containing "protect" is shown as "Demo Version".
                    if (this._hardwareID.Contains("protect"))
                        this._hardwareID = "Demo Version";

                    // Expired status gets the purchase notice; otherwise a date within one month
                    // triggers a countdown.
                    if (license.Status == LicenseStatus.Expired)
                        Notifications.NotificationManager.Instance.NotifyInfo("Authentication Engine expiration date is reached! You need to purchase a license file. Please contact Example Support at 1-800-555-0100", "");
                    else if (SdkExpirationDate <= DateTime.Now.AddMonths(1))
                    {
                        // Days truncates: an expiry 20 days 5 hours away gives 20; a past date
                        // whose status is not Expired gives a negative count.
                        int days = SdkExpirationDate.Subtract(DateTime.Now).Days;
                        Notifications.NotificationManager.Instance.NotifyInfo("Authentication Engine license is expiring in " + days.ToString() + " days!", "");
                    }
                    break;
            }
        }

        public bool Submit()
        {
            // A request already in flight counts as success.
            if (_currentValidation != null)
                return true;

            try
            {
                // Waits for initialization; its failures are logged here, and the Enabled check
                // below decides whether to continue.
                _initTask?.Wait();
            }
            catch (AggregateException ex)
            {
                Logging.GlobalLogger.Instance.Exception(ex, "SolvaRio validation SDK initialization failed", "Submit");
            }
            if (!Enabled)
                return false;

            var images = _images;
            // AddRawImages with null leaves _images null, and Clear leaves it empty; both are
            // refused here.
            if (images == null || images.Count == 0)
            {
                Logging.GlobalLogger.Instance.Error("Cannot submit null or card without images to SolvaRio validation SDK.");
                return false;
            }

            try
            {
                var scanResult = new ScanResult
                {
                    ScannedImages = Converter.ConvertImages(images)
                };

                var rawData = new Dictionary<RawDataSource, RawData>();
                if (!string.IsNullOrEmpty(this._pdf417Str))
                    rawData[RawDataSource.Pdf417] = new RawData() {RawString = this._pdf417Str};
                if (!string.IsNullOrEmpty(this._mrz))
                    rawData[RawDataSource.Mrz] = new RawData() {RawString = this._mrz};
                if (this._rfid != null)
                {
                    rawData[RawDataSource.Rfid] = new RawData() {RawString = JsonConvert.SerializeObject(this._rfid)};
                    Logging.GlobalLogger.Instance.Info("Rfid = " + rawData[RawDataSource.Rfid].RawString);
                    // Only the first RFID file whose key contains ".jpg" is added, as the RFID
                    // face image.
                    if (this._rfid.Files.Any(x => x.Key.Contains(".jpg")))
                    {
                        scanResult.ScannedImages.Add(ImageType.RfidFace, this._rfid.Files.First(x => x.Key.Contains(".jpg")).Value);
                    }
                }

                scanResult.RawItems = rawData;

                // Reader types with no mapping leave ReaderInfo unset and the request is still
                // sent.
                var engineReaderType = ReaderTypeConverter(_readerType);
                if (engineReaderType != null)
                    scanResult.ReaderInfo = new ReaderInfo() {ReaderType = engineReaderType.Value};

                // PDF417 wins over MRZ, e.g. with no PDF417 and an MRZ set, the MRZ is kept; with
                // neither, an empty string.
                _submittedRaw = this._pdf417Str ?? this._mrz ?? "";
                // The copy is needed because images is the same dictionary that Clear empties on
                // the next line.
                _submittedImages = new Dictionary<ImagesType, byte[]>(images);
                // Inputs are reset before the request is sent, so they are gone even if
                // SubmitInternal fails.
                Clear();
                return SubmitInternal(scanResult);
            }
            catch (Exception ex)
            {
                Logging.GlobalLogger.Instance.Exception(ex, "Error during submitting to validation SDK", "Submit");
                return false;
            }
        }

        public async Task<List<Validation.Common.ValidationTestResult>> GetResultsAsync()
        {
            // Starts as System, which remains the result when nothing is pending or an exception
            // occurs.
            this.Result = Validation.Common.EGeneralResult.System;
            if (_currentValidation != null)
            {
                try
                {
                    var result = await _currentValidation.GetAuthenticationResponseAsync();
                    if (result != null && result.Result != null)
                    {
                        switch (result.Result.AuthenticationStatus)
                        {
                            case Status.Ok:
                                this.Result = Validation.Common.EGeneralResult.Pass;
                                break;
                            case Status.Empty:
                                this.Result = Validation.Common.EGeneralResult.Undefined;
                                break;
                            case Status.NotImplemented:
                                this.Result = Validation.Common.EGeneralResult.Absent;
                                break;
                            case Status.ExpiredLicense:
                                this.Result = Validation.Common.EGeneralResult.NotFound;
                                break;
                            default:
                                this.Result = Validation.Common.EGeneralResult.Fail;
                                break;
                        }

                        if (result.Result.Details != null)
                        {
                            var allPossibleDetails = Details.All;
                            // Joins the names of details that are flagged true and fall within
                            // Details.All, e.g. two true flags give "A | B".
                            this.ValidationStatusDetails = string.Join(" | ", result.Result.Details.Where(x => x.Value && allPossibleDetails.HasFlag(x.Key)).Select(x => x.Key));
                        }
                    }

                    // A missing response or a non-Ok operation status overrides the mapped status
                    // with System.
                    if (result == null || result.OperationStatus != OperationStatus.Ok)
                        this.Result = Validation.Common.EGeneralResult.System;

                    // On any exception the error is logged and null is returned, with Result left
                    // at its last value.
                    return await _currentValidation.GetTests();
                }
                catch (Exception ex)
                {
                    Logging.GlobalLogger.Instance.Exception(ex, "Validation error", "GetResultsAsync");
                }
            }

            return null;
        }

        /// <summary>
        /// Dropping the pending state lets the next Submit send a new request.
        /// </summary>
        public void ClearResults()
        {
            this._currentValidation = null;
            this.Result = Validation.Common.EGeneralResult.Skip;
        }

        public async Task<IcardReaderResult> GetOcrResultAsync()
        {
            if (!Enabled) 
                return null;

            if (_currentValidation == null)
            {
                Logging.GlobalLogger.Instance.Error("NetValidator: current = null");
                return null;
            }

            var result = await _currentValidation.GetAuthenticationResponseAsync();
            var plainDoc = result?.PlainDocument;
            // An OCR result is built only when the document lists at least one available source;
            // it uses the data captured at Submit.
            if (result?.Document?.AvailableSources != null && result.Document.AvailableSources.Any())
                return new SolvaRioOcrResult(_submittedRaw ?? "", plainDoc, _submittedImages);
            return null;
        }

        private bool SubmitInternal(ScanResult scanResult)
        {
            var authenticationRequest = new AuthenticationRequest
            {
                Scan = scanResult
            };

            try
            {
                // ProcessAsync is not awaited; the state holds its task, and only exceptions
                // thrown synchronously are caught here.
                _currentValidation = new ValidationState(_validationService.ProcessAsync(authenticationRequest));
                Logging.GlobalLogger.Instance.Info("SolvaRio Validation started");
            }
            catch (Exception ex)
            {
                Logging.GlobalLogger.Instance.Exception(ex, "Error during submitting validation request to SolvaRio validation SDK.", "SubmitInternal");
                return false;
            }
            return true;
        }

        public async Task<byte[]> GetFace()
        {
            if (_currentValidation == null)
                return null;

            var result = await _currentValidation.GetAuthenticationResponseAsync();
            // The face image comes from the processed images, and only when a FacePhoto entry
            // exists.
            if (result != null &&
                result.Result != null &&
                result.ProcessedInfo != null &&
                result.ProcessedInfo.ProcessedImages != null &&
                result.ProcessedInfo.ProcessedImages.ContainsKey(ImageType.FacePhoto))
                return result.ProcessedInfo.ProcessedImages[ImageType.FacePhoto];
            return null;
        }

        /// <summary>
        /// All three fields are overwritten, so values missing from this scan clear earlier ones.
        /// </summary>
        public void SetData(DalviVia.Readers.Core.ScanResult scanResult)
        {
            _mrz = scanResult.Mrz;
            _pdf417Str = scanResult.Pdf417;
            _rfid = scanResult.RfidData;
        }

        public void SetReader(ReaderType reader)
        {
            _readerType = reader;
        }

        public void AddRawImages(Dictionary<ImagesType, RawImage> images)
        {
            // Builds a new dictionary of raw bytes, so Clear later empties this copy and not the
            // caller's dictionary.
            _images = images?.ToDictionary(x => x.Key, y => y.Value.ImageData);
        }

        public void Clear()
        {
            _pdf417Str = null;
            _mrz = null;
            _rfid = null;
            _images?.Clear();
        }

        /// <summary>
        /// The mapping is not name-for-name, e.g. Magtek3bins becomes RflCard; any unlisted type
        /// yields null.
        /// </summary>
        private SolvaRio.Authentication.ReaderType? ReaderTypeConverter(ReaderType readerType)
        {
            switch (readerType)
            {
                case ReaderType.Idtech:
                    return SolvaRio.Authentication.ReaderType.Magtek;
                case ReaderType.Idtechl00:
                    return SolvaRio.Authentication.ReaderType.Magtek100;
                case ReaderType.Magtek3bins:
                    return SolvaRio.Authentication.ReaderType.RflCard;
                case ReaderType.Leadtools:
                    return SolvaRio.Authentication.ReaderType.RflBin;
                case ReaderType.IdtechX35:
                    return SolvaRio.Authentication.ReaderType.Idtech;
                case ReaderType.Plustek:
                    return SolvaRio.Authentication.ReaderType.Plustek;
                case ReaderType.PassportScanner:
                    return SolvaRio.Authentication.ReaderType.MfpScan;
                case ReaderType.MudraScanner:
                    return SolvaRio.Authentication.ReaderType.MudraScan;
                case ReaderType.SolvaRioMrz:
                    return SolvaRio.Authentication.ReaderType.ManualMrz;
                case ReaderType.Samsung:
                    return SolvaRio.Authentication.ReaderType.Samsung;
            }

            return null;
        }
    }
}
