/*
 * Receives scan data from card readers and scanners, turns it into keystrokes, COM-port output,
 * saved images and validation results, and also builds the tray context menu and runs startup and
 * shutdown. OnDataLoaded branches on the runtime type of the incoming data, checks trial and
 * hotkey state, and hands accepted data to ProcessScanText. OnCardCreated, subscribed to the
 * card-created event topic, then records the scan result, checks age, saves images, sends output
 * and starts validation. Validation ends in OnValidationReady, which sets the page reader LED. The
 * handlers share state through fields: the last non-credit-card card, the trial counters and the
 * credit card forwarding delegate. OnRunStarted fixes the startup order; OnTerminated releases
 * readers and forms before exiting the shell thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using SELVARIA.MainWorkItemBase;
using SELVARIA.Shared;
using Shared;
using SELVARIA.UICommands;
using DataStore;
using DalviVia.Configuration.WizzForms;
using DalviVia.EseekImageScanner;
using DalviVia.ImageProcessing;
using DalviVia.LicenseManager;
using DalviVia.LicenseManager.License;
using DalviVia.PageReader;
using DalviVia.RegulaModule;
using DalviVia.Screening;
using DalviVia.UI;
using DalviVia.UI.Notifications;
using DalviVia.UI.Utils;
using DalviVia.Utils;
using DalviVia.ValidationServices;
using DalviVia.ValidationServices.UI.ValidationShortDetails;
using DalviVia.Configuration;
using DalviVia.WF.Logging;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using WizzForms.Automation;
using WizzForms.ComWriter;
using WizzForms.Commands;
using WizzForms.Commands.DataSourceItems;
using WizzForms.Commands.MmmCommand;
using WizzForms.Commands.Settings;
using WizzForms.ContextMenu;
using WizzForms.ContextMenu.LogExport;
using WizzForms.ContextMenu.Security;
using WizzForms.ContextMenu.Settings;
using WizzForms.Controls;
using WizzForms.License;
using WizzForms.SaveImageForm;
using WizzForms.SendKeys;

namespace WizzForms
{
    /// <summary>
    /// Its Services, EventTopics, WorkItems and UIExtensionSites members belong to the composite UI
    /// container. Every reader result and card event funnels through this class.
    /// </summary>
    internal class WorkItem : WorkItemBase
    {

        /// <summary>
        /// Callback signature for handing raw reader data or a parsed Card to the credit card
        /// controller; onCreditardWindow binds it to CardSubmitController.OnDataLoaded.
        /// </summary>
        public delegate void LoadedToCreditCardInterface(object data);


        /// <summary>
        /// Static handle to the running instance; OnRunStarted assigns it after the menu, the
        /// SendKeys work item and the trial message, and before InitializeReader, so it is null
        /// before then.
        /// </summary>
        public static WorkItem _wi = null;
        /// <summary>
        /// The validation preview window currently owned by ShowValidationPreview's worker thread;
        /// null when no preview is open. It is closed through its own Dispatcher because it lives
        /// on another thread.
        /// </summary>
        private ValidationPreview ValidationPreviewDialog;
        /// <summary>
        /// Last parsed card whose type was not CreditCard; the credit card window pre-fills from it
        /// when opened with PreFillingType.Id. It stays null until the first such card arrives.
        /// </summary>
        private Card previousCard = null;
        /// <summary>
        /// Null until the credit card window has been opened once. It is only invoked while
        /// CardSubmitController.isActive, which also implies it has been assigned.
        /// </summary>
        public LoadedToCreditCardInterface LoadedToCreditCardInt;
        /// <summary>
        /// The settings singletons are cached once per process; writes through these references
        /// (for example NamePageReader or TypeOfReader) change the shared Default instance and are
        /// persisted with Save(true).
        /// </summary>
        private static readonly DalviVia.PageReader.AssemblySettings _pageCfg = DalviVia.PageReader.AssemblySettings.Default;
        private static readonly ImageProcessing.ImageProcessedSettings _imgcfg = ImageProcessing.ImageProcessedSettings.Default;
        private static readonly ApplicationSettings _cfg = ApplicationSettings.Default;
        private static readonly DalviVia.Utils.AssemblyUtilsSettings _cfgutils = DalviVia.Utils.AssemblyUtilsSettings.Default;

        private static readonly DalviVia.Configuration.WizzForms.AssemblySettings _cfgwf = DalviVia.Configuration.WizzForms.AssemblySettings.Default;
        private static readonly DalviVia.Screening.AssemblySettings _cfgScreening = DalviVia.Screening.AssemblySettings.Default;

        /// <summary>
        /// Created lazily on the first auto-selected scan and reused for later scans, so any state
        /// the picker keeps survives between scans.
        /// </summary>
        private AutomaticProfilePicker _profilePicker;
        /// <summary>
        /// True only while ShowTrialWaitWindow is blocking; OnDataLoaded drops string, unrecognized
        /// and card reader results that arrive during that time, without notification.
        /// </summary>
        private bool _isTrialWaiting;
        /// <summary>
        /// Counts OnCardCreated calls that get past the try block; on an unregistered license every
        /// fifth value shows the trial wait window. For example, counts 5 and 10 trigger it, and 6
        /// through 9 do not.
        /// </summary>
        private int _trialCounter;
        /// <summary>
        /// Used for raw scan logs in OnDataLoaded and for unrecognized scans in OnCardParsingError.
        /// Required = true makes the container demand the service when building this work item.
        /// </summary>
        [ServiceDependency(Required = true)]
        public ISavingService SavingService { get; set; }

        /// <summary>
        /// Resolved from the container on every access rather than cached. It supplies the context
        /// menu, the shell for credit card controllers and ExitThread at termination.
        /// </summary>
        public ApplicationContext Shell
        {
            get
            {
                return Services.Get<ApplicationContext>();
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of data, and the type checks are independent if
        /// statements. A string finishes its block and then falls through checks that cannot match
        /// it. Eseek results return early. An image dictionary finishes its block without
        /// returning. The unrecognized and card-reader branches are exclusive through else-if.
        /// </summary>
        public override void OnDataLoaded(object data)
        {
            // Clearing the validation results and setting Parsing.Success to null marks "no parse
            // yet" for this scan. SetScanResult or OnCardParsingError later sets it to true or
            // false.
            ValidationResultKeeper.Instance.Reset();
            Parsing.Success = null;

            if (data is string)
            {
                // The raw text is logged as Base64 of its ASCII bytes so that control characters
                // survive in the log; any non-ASCII character is written as '?' by the ASCII
                // encoder.
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string" +
                                          Environment.NewLine +
                                          Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes((string)data)));

                // While the trial wait window is open, the scan is discarded before any
                // notification, raw log or trial decrement.
                if (_isTrialWaiting)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - isTrialWaiting");
                    return;
                }

                NotificationManager.Instance.NotifyInfo("ID Scan Received");

                // When a hotkey must be pressed first, the scan is rejected with an error naming
                // the key. Because this check runs before the trial check below, a rejected scan
                // does not consume a trial scan.
                if (HotkeyMessageFilter.WaitForHotkey)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - wait for hotkey");
                    NotificationManager.Instance.NotifyError($"Waiting for key press ({HotkeyMessageFilter.HotkeyString})");
                    return;
                }

                
                // A failed raw save is reported through MessageService but does not stop
                // processing of the scan.
                if (_mainCfg.RawLog)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - raw log saving");
                    try
                    {
                        SavingService.SaveRaw((string)data);
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - raw log saving - ok");
                    }
                    catch (Exception ex)
                    {
                        MessageService.Error(ex);
                    }
                }
                
                try
                {
                    // Both initial values are overwritten below; scanAllow only matters when the
                    // license is not registered.
                    bool isTrial = true;
                    bool scanAllow = true;

                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - checking isTrial");
                    isTrial = !DalviVia.LicenseManager.License.License.IsRegistered();
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - checking isTrial - " + isTrial);
                    if (isTrial)
                    {
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - isTrial");
                        // The remainder is decremented before the test, so the scan that brings it
                        // to zero is refused. Remainder 3 becomes 2 and is allowed; remainder 1
                        // becomes 0 and is refused.
                        DalviVia.LicenseManager.License.License.ScanRemainder--;
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - isTrial ScanRemainder");
                        scanAllow = DalviVia.LicenseManager.License.License.ScanRemainder > 0;
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - isTrial - Remainder=" + DalviVia.LicenseManager.License.License.ScanRemainder + Environment.NewLine + "ScanAllow = " + scanAllow);
                    }

                    // Registered installs skip the counter entirely; trial installs proceed only
                    // while scans remain.
                    if (!isTrial || scanAllow)
                    {
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - ProcessScanText");
                        ProcessScanText(data);
                        GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - ProcessScanText - OK");
                    }
                    else
                    {
                        GlobalLogger.Instance.Warning("WorkItem.OnDataLoaded() - string - The trial period has expired");
                        string messageText = "The trial period has expired.\nPlease register the application.";
                        NotificationManager.Instance.NotifyWarn(messageText);
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while parsing a string scan is routed to OnCardParsingError with
                    // the original text. That notifies the user, updates the LED and may save the
                    // text as unrecognized.
                    GlobalLogger.Instance.Exception(exception, "", "OnDataLoaded");
                    OnCardParsingError(null, new DataEventArgs<string>((string)data));
                }
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - string - END");
            }

            // An Eseek result goes to the open credit card window if there is one. Otherwise its
            // image is stored as a face image and saved with the Webcam reader type. The keeper is
            // refreshed before Add and again after Save, bracketing this single image.
            if (data is EseekCardReaderResult)
            {
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - EseekCardReaderResult");
                if (CardSubmitController.isActive)
                {
                    LoadedToCreditCardInt(data);
                }
                else
                {
                    var scanImagesKeeper = ScanImagesKeeper.Instance;
                    var eseekResult = (EseekCardReaderResult)data;
                    var image = eseekResult.GetImage();
                    scanImagesKeeper.Refresh();
                    scanImagesKeeper.Add(DalviVia.Readers.Core.ImagesType.Face, image);
                    scanImagesKeeper.Save(false, false, DalviVia.Readers.Core.ReaderType.Webcam, true);
                    scanImagesKeeper.Refresh();
                }
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - EseekCardReaderResult - END");
                // Returns here, so an Eseek result never reaches the later type checks.
                return;
            }

            // Image sets go to the Regula OCR module; when no Regula reader is registered, the
            // images are ignored. The front side is tried first; the back side is tried only when
            // the front failed and TwoSidesOcr is set. HandleResult runs in both outcomes.
            if (data is Dictionary<DalviVia.Readers.Core.ImagesType, byte[]>)
            {
                var regReader = (IOcrModule)CardReadersManager.Instance.GetReader(eReader.Regula);
                if (regReader == null)
                {
                    return;
                }

                regReader.LoadImages((Dictionary<DalviVia.Readers.Core.ImagesType, byte[]>)data);
                regReader.TryOcrOnFrontImages();
                if (regReader.OcrSuccess())
                {
                    regReader.HandleResult();
                }
                else
                {
                    if (regReader.TwoSidesOcr)
                    {
                        regReader.TryOcrOnBackImages();
                    }

                    regReader.HandleResult();
                }
            }


            // Tested before IcardReaderResult, and the else-if means an object matching both types
            // is handled only as unrecognized. This path does no trial decrement and no raw
            // logging.
            if (data is UnrecognizedResult)
            {
                // The scan time is stamped here, and OnCardCreated stamps it again when a parsed
                // card arrives.
                ExternalConfig.ScanTime = DateTime.Now;
                GlobalLogger.Instance.Info("OnDataLoaded - data is UnrecognizedReaderResult");

                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult");
                if (_isTrialWaiting)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult - isTrialWaiting");
                    return;
                }

                NotificationManager.Instance.NotifyWarn("Unrecognized ID Scan Received");

                if (HotkeyMessageFilter.WaitForHotkey)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult - WaitForHotkey");
                    NotificationManager.Instance.NotifyError("Waiting for key press (" + HotkeyMessageFilter.HotkeyString + ")");
                    return;
                }

                // Parse() converts the unrecognized result into a Card, which is then used only
                // when keystrokes are configured for unrecognized scans.
                ProcessUnrecognizedResult(((UnrecognizedResult)data).Parse());
            }

            else if (data is IcardReaderResult)
            {
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult");
                if (_isTrialWaiting)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult - isTrialWaiting");
                    return;
                }

                NotificationManager.Instance.NotifyInfo("ID Scan Received");

                if (HotkeyMessageFilter.WaitForHotkey)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - IcardReaderResult - WaitForHotkey");
                    NotificationManager.Instance.NotifyError("Waiting for key press (" + HotkeyMessageFilter.HotkeyString + ")");
                    return;
                }
                // A failed raw save of RawResult is reported but does not stop the scan.
                if (_mainCfg.RawLog)
                {
                    try
                    {
                        SavingService.SaveRaw((data as IcardReaderResult).RawResult);
                    }
                    catch (Exception ex)
                    {
                        MessageService.Error(ex);
                    }
                }
                try
                {
                    // Uses the same trial rule as the string path: decrement first, then continue
                    // only while the remainder is above zero, or always when registered.
                    var isTrial = !DalviVia.LicenseManager.License.License.IsRegistered();

                    if (isTrial)
                        DalviVia.LicenseManager.License.License.ScanRemainder--;

                    if (!isTrial || DalviVia.LicenseManager.License.License.ScanRemainder > 0)
                    {
                        ProcessScanText(data);
                    }
                    else
                    {
                        NotificationManager.Instance.NotifyWarn(Properties.Resources.TrialPeriodHasExpired);
                    }
                }
                catch (Exception exception)
                {
                    // Unlike the string path, a failure here only logs and warns; it does not call
                    // OnCardParsingError, so no unrecognized save and no timer restart happen.
                    GlobalLogger.Instance.Exception(exception, "", "OnDataLoaded");

                    string messageText = "ID Processing failed";

                    NotificationManager.Instance.NotifyWarn(messageText);
                }
                GlobalLogger.Instance.Info("WorkItem.OnDataLoaded() - ICardReaderResult - END");
            }
        }



        /// <summary>
        /// Picks a profile first, except while the credit card window is active. When no
        /// ISendKeystrokeService is registered, the data is dropped after profile selection and
        /// never parsed.
        /// </summary>
        private void ProcessScanText(object scanText)
        {
            if (!CardSubmitController.isActive)
            {
                SelectProfile();
            }

            if (Services.Get<ISendKeystrokeService>() == null)
            {
                return;
            }
            Parser.Process(scanText);
        }

        /// <summary>
        /// Keystrokes for an unrecognized scan are sent only when IsRunProfileOnUnrecognizedScan is
        /// set, and send failures are reported rather than thrown. RestartTimer runs in every case.
        /// </summary>
        private void ProcessUnrecognizedResult(Card card)
        {
            GlobalLogger.Instance.Info("ProcessUnrecognizedResult");
            try
            {

                if (_cfgwf.IsRunProfileOnUnrecognizedScan)
                {
                    SendKeystrokes(card);
                }

            }
            catch (Exception exception)
            {
                HandleSendKeystrokesError(exception);
            }

            RestartTimer();
        }


        /// <summary>
        /// Runs on the UI thread. Item1 is the raw scan text and Item2 the parsed card. The order
        /// matters: SetScanResult fills Parsing.Success before the image-save check reads .Value.
        /// The previous card and validation flags are set before output is sent, and validation
        /// starts after output.
        /// </summary>
        [EventSubscription("event://CardCreated", ThreadOption.UserInterface)]
        public void OnCardCreated(object sender, DataEventArgs<Tuple<string, Card>> e)
        {
            ExternalConfig.ScanTime = DateTime.Now;

            string rawData = e.Data.Item1;
            var card = e.Data.Item2;
            SetScanResult(card);

            // A DialogResult card is the unparsed outcome (SetScanResult marks it as failure), so
            // screening is skipped for it.
            if (card.DataType != TypeScan.DialogResult)
            {
                ValidationContainer.Instance.Screening?.CheckPerson(card);
            }

            // Saving image paths and handing the card to the signature capturer happen before the
            // credit card branch, so they apply to every card type.
            ImageProcessing.PathUtilities.SavePathsToImages();
            if (ExternalConfig.EnableSaveSignature)
            {
                ImageProcessing.DocTemplates.SignatureCapturer.card = card;
            }
            try
            {
                // A credit card scanned while the credit card window is open goes only to that
                // window. Returning inside the try also skips RestartTimer and the trial counter
                // at the end of the method.
                if (CardSubmitController.isActive && card.DataType == TypeScan.CreditCard)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - CC Interface is Active and Type is CC");
                    LoadedToCreditCardInt(card);
                    return;
                }

                // Credit card scans are excluded so that pre-filling uses the last identity card.
                if (card.DataType != TypeScan.CreditCard)
                {
                    previousCard = card;
                }

                // The age check always runs and gates output, but it is recorded as a validation
                // failure only when VerifyValidAge is on.
                bool age = Utils.CheckAge(card);
                if (_cfg.VerifyValidAge)
                {
                    ValidationResultKeeper.Instance.AgeFailed = !age;
                }
                // These keeper flags feed GetCodeResult and GetTextResult, which OnValidationReady
                // reads to choose the LED state and warning text.
                ValidationResultKeeper.Instance.ParserValidationFailed = !(card.IsValid);
                ValidationResultKeeper.Instance.Expired = card.CheckExpiration();

                // An age failure skips image saving, output and CSV export and shows the age
                // violation instead; validation below still runs.
                if (age)
                {
                    GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - CheckAge - SendKeystroke");
                    if (_pageCfg.EnableSaveImagesFirst)
                    {
                        // Parsing.Success is non-null here because SetScanResult assigned it at
                        // the start of this method. Images are saved before output only for parsed
                        // cards, or for unparsed ones when profiles run on unrecognized scans.
                        if (Parsing.Success.Value || _cfgwf.IsRunProfileOnUnrecognizedScan)
                        {
                            var isDl = card.DataType == TypeScan.DriverLicense;
                            ScanImagesKeeper.Instance.Save(isDl, false, DalviVia.Readers.Core.ReaderType.None, false);
                        }
                    }

                    // The COM writer and keystrokes are exclusive: enabling the COM writer
                    // suppresses keystrokes.
                    if (ComWriterSettings.Default.IsComWriterEnabled)
                    {
                        SendToComPort(card, rawData);
                    }
                    else
                    {
                        SendKeystrokes(card, rawData);
                    }
                    if (_cfgwf.SaveToCSV)
                    {
                        // A CSV/XML export failure is logged and shown but does not undo or stop
                        // the output already sent.
                        try
                        {
                            DataStore.LogExport.Utils.ToCsvXml(card);
                        }
                        catch (Exception ex)
                        {
                            GlobalLogger.Instance.Exception(ex, "", "OnCardCreated");
                            MessageService.Error(ex);
                        }

                    }
                    GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - CheckAge - SendKeystroke - ok");
                }
                else
                {
                    Utils.ShowAgeViolation();
                }

                // Validation is skipped for unparsed cards, so their LED state is left to
                // OnCardParsingError.
                if (card.DataType != TypeScan.DialogResult)
                {
                    ProcessValidation();
                }

                GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - End");
            }
            catch (PassThroughExcepion ex)
            {
                OnCardParsingError(null, new DataEventArgs<string>(ex.RawData));
            }
            catch (System.Exception ex)
            {
                HandleSendKeystrokesError(ex);
            }

            RestartTimer();
            _trialCounter++;


            // Both operands of & are always evaluated. On an unregistered license, each count
            // divisible by 5 shows the blocking wait window unless the credit card window is open.
            if (DalviVia.LicenseManager.License.License.IsRegistered()==false & _trialCounter % 5 == 0)
            {
                GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - ShowTrialWaitWindow");
                if(!CardSubmitController.isActive)
                ShowTrialWaitWindow();
                GlobalLogger.Instance.Info("WorkItem.OnCardCreated() - ShowTrialWaitWindow - ok");
            }
        }

        /// <summary>
        /// Sets Parsing.Success from the card type, stamps Created with the scan time and strips
        /// bad characters. It then copies the number and names into ExternalConfig, or writes
        /// "Unrecognized" into all three fields when parsing failed.
        /// </summary>
        private void SetScanResult(Card card)
        {
            Parsing.Success = card.DataType != TypeScan.DialogResult;
            card.Created = ExternalConfig.ScanTime;
            GlobalLogger.Instance.Info(String.Format("WorkItem.OnCardCreated: ParseSuccess: {0}", Parsing.Success));
            card.RemoveBadCharacters();

            if (Parsing.Success != null && (bool)Parsing.Success)
            {
                ExternalConfig.Number = card.Number;
                ExternalConfig.LastName = card.LastName;
                ExternalConfig.FirstName = card.FirstName;
            }
            else
            {
                const string unrecognized = "Unrecognized";
                ExternalConfig.Number = unrecognized;
                ExternalConfig.LastName = unrecognized;
                ExternalConfig.FirstName = unrecognized;
            }
        }

        /// <summary>
        /// Returns when ID validation is off and no screening service exists. With neither external
        /// validation nor screening, it updates the LED at once. Otherwise it opens the preview on
        /// a new STA thread, because WPF windows require an STA thread. That thread is not joined,
        /// so the caller continues.
        /// </summary>
        internal void ProcessValidation()
        {
            var validationServiceContainer = ValidationContainer.Instance;

            if (!_cfgutils.EnableIdValidation && validationServiceContainer.Screening == null)
            {
                GlobalLogger.Instance.Info("no Authentication preivew - disabled");
                return;
            }

            try
            {
                if (validationServiceContainer.ExternalValidation == null && validationServiceContainer.Screening == null)
                {
                    GlobalLogger.Instance.Info("no Authentication preivew");
                    OnValidationReady();
                    return;
                }
                                
                var thread = new Thread(ShowValidationPreview);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (System.Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "ProcessValidation");
            }
        }

        /// <summary>
        /// Runs on the thread started by ProcessValidation. A preview left from an earlier scan is
        /// closed through its own Dispatcher first. The view model receives Close, Hide,
        /// OnValidationReady and the dispatcher, and waiting starts before ShowDialog. ShowDialog
        /// blocks this thread until the window closes, after which the field is cleared.
        /// </summary>
        private void ShowValidationPreview()
        {
            GlobalLogger.Instance.Info("Authentication preview");
            try
            {
                if (ValidationPreviewDialog != null)
                {
                    ValidationPreviewDialog.Dispatcher.Invoke(ValidationPreviewDialog.Close);
                    ValidationPreviewDialog = null;
                }

                ValidationPreviewDialog = new ValidationPreview();

                ValidationPreviewVM viewModel = new ValidationPreviewVM( ValidationPreviewDialog.Close, ValidationPreviewDialog.Hide, OnValidationReady, ValidationPreviewDialog.Dispatcher);
                viewModel.WaitForValidation();
                ValidationPreviewDialog.DataContext = viewModel;
                ValidationPreviewDialog.ShowDialog();

                ValidationPreviewDialog = null;
            }
            catch (System.Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "ShowValidationPreview");
            }

            Application.Collect();
        }

        /// <summary>
        /// Manual profile choice takes priority: the form is shown and the method returns without
        /// consulting the auto selector. The settings-changed event fires only when the user
        /// confirms. With the auto selector on, that event fires whether or not a mapping was
        /// found, and the outcome is both logged and notified.
        /// </summary>
        private void SelectProfile()
        {
            if (_cfg.SelectProfileForScan)
            {
                using (var form = new SelectProfileForm())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                        EventTopics["event://Settings/Changed"].Fire(this, EventArgs.Empty, this, PublicationScope.Descendants);
                }
                // Pauses 100 ms after the selection form closes, before the scan is parsed.
                Thread.Sleep(100);
                return;
            }

            if (_cfg.ProfileAutoSelector)
            {
                if (_profilePicker == null)
                {
                    _profilePicker = new AutomaticProfilePicker();
                }

                var mapping = _profilePicker.Pick();

                EventTopics["event://Settings/Changed"].Fire(this, EventArgs.Empty, this, PublicationScope.Descendants);
                if (mapping != null)
                {
                    var message = "Auto Mapping: " + mapping.ProfileName;
                    GlobalLogger.Instance.Info(message);
                    NotificationManager.Instance.NotifyInfo(message);
                }
                else
                {
                    var message = "Auto Mapping: can not apply mapping";
                    GlobalLogger.Instance.Warning(message);
                    NotificationManager.Instance.NotifyWarn(message);
                }
            }
        }

        /// <summary>
        /// Raw text no longer than PassThroughScanMinimumTextLength is written as-is. For example,
        /// with a limit of 10, "12345" is written raw, while a 200-character barcode writes the
        /// parsed card. Empty raw text skips the raw branch, and an unparsed card goes to the
        /// parsing-error path instead.
        /// </summary>
        private void SendToComPort(Card card, string rawData)
        {
            if (!string.IsNullOrEmpty(rawData) && rawData.Length <= ApplicationSettings.Default.PassThroughScanMinimumTextLength)
            {
                ComWriterService.Instance.Write(rawData);
                return;
            }

            if (card.DataType != TypeScan.DialogResult)
            {
                ComWriterService.Instance.Write(card);
            }
            else
            {
                OnCardParsingError(null, new DataEventArgs<string>(rawData));
            }
        }

        /// <summary>
        /// rawData defaults to empty for the unrecognized-scan path. With no keystroke service
        /// registered, the method returns silently and no "processed" notification is shown.
        /// </summary>
        private void SendKeystrokes(Card card, string rawData = "")
        {
            var sendKeysService = Services.Get<ISendKeystrokeService>();
            if (sendKeysService == null)
            {
                return;
            }
            sendKeysService.SendMix(rawData, card);

            NotificationManager.Instance.NotifyInfo("ID Scan Processed");
        }

        /// <summary>
        /// The error goes to the shared error helper, then to the log, then to a user warning; the
        /// exception is not rethrown.
        /// </summary>
        private void HandleSendKeystrokesError(Exception exception)
        {
            SELVARIA.Shared.ErrorHelper.Instance.ProcessException(exception);

            string messageText = "Keystrokes were not sent";
            GlobalLogger.Instance.Exception(exception, messageText, "HandleSendKeystrokesError");

            NotificationManager.Instance.NotifyWarn(messageText);
        }

        /// <summary>
        /// Called both as an event handler and directly with a null sender. It marks parsing as
        /// failed, updates the LED and logs the raw data. When SaveUnrecognizedCard is set, it
        /// saves the raw data, reporting any failure, and then restarts the timer.
        /// </summary>
        [EventSubscription("event://CardParsingErrorEvent", ThreadOption.UserInterface)]
        public void OnCardParsingError(object sender, DataEventArgs<string> e)
        {
            NotificationManager.Instance.NotifyError("ID Processing failed!");
            Parsing.Success = false;
            OnValidationReady();
            GlobalLogger.Instance.Info("WorkItem.OnCardParsingError()" +
                                      Environment.NewLine + 
                                      e.Data);
            if (ExternalConfig.SaveUnrecognizedCard)
            {
                GlobalLogger.Instance.Info("WorkItem.OnCardParsingError() - SaveUnrecognizeCard()");
                try
                {
                    SavingService.SaveUnrecognized(e.Data);
                }
                catch (Exception ex)
                {
                    MessageService.Error(ex);
                }
            }

            RestartTimer();
            GlobalLogger.Instance.Info("WorkItem.OnCardParsingError() - ok");
        }

        /// <summary>
        /// Does nothing unless ID validation is on, the license is Plus or higher and a page reader
        /// is registered. A passed general result turns the LED on; any other result turns it off
        /// and shows the result text when that text is non-empty.
        /// </summary>
        private void OnValidationReady()
        {
            if (!_cfgutils.EnableIdValidation || !DalviVia.LicenseManager.Utils.IsPlusEditionOrHigher())
            { return; }

            var reader = (IPageReader)CardReadersManager.Instance.GetReader(eReader.Page);

            if (reader == null)
            { return; }

            if (ValidationResultKeeper.Instance.GetCodeResult().Item1 == DalviVia.Validation.Common.EGeneralResult.Passed)
            {
                reader.ChangeLed(true);
            }
            else
            {
                var resultText = ValidationResultKeeper.Instance.GetTextResult();
                reader.ChangeLed(false);

                if (!string.IsNullOrEmpty(resultText))
                {
                    NotificationManager.Instance.NotifyWarn(resultText);
                }
            }
        }


        /// <summary>
        /// Opens the modal credit card window. The gates, in order, are Plus edition, no window
        /// already active, interface enabled, and a reachable database. sender must be a boxed
        /// PreFillingType, because the unboxing cast below throws for anything else.
        /// </summary>
        [EventSubscription("event://CreditCardWindow", ThreadOption.UserInterface)]
        public virtual void onCreditardWindow(object sender, EventArgs e)
        {
            if(!DalviVia.LicenseManager.Utils.IsPlusEditionOrHigher())
            {
                DalviVia.LicenseManager.License.License.WarningMessage();
                return;
            }

            if (CardSubmitController.isActive || !ExternalConfig.EnableCreditCardInterface)
            {
                return;
            }
            if (!DataStore.DatabaseSqlExpress.Database.Instance.CheckConnection())
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.WarningMessageCheckConnection,
                    "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The database is prepared only after the connection check has succeeded.
            DataStore.DatabaseSqlExpress.Database.Instance.PrepareDatabase();

            using (CreditCardInterface ccInterface = new CreditCardInterface())
            {
                GlobalLogger.Instance.Info("CardIssuingService.onCreditCardWindow() - CardProcessingWnd");
                ccInterface.Owner = Services.Get<System.Windows.Forms.Form>();

                CardSubmitController cc;
                if ((PreFillingType)sender == PreFillingType.Id)
                {
                    GlobalLogger.Instance.Info("CardIssuingService.onCreditCardWindow() - CardProcessingWnd - Id");
                    // Id pre-filling passes previousCard, which may still be null if no identity
                    // card has been scanned.
                    cc = new CardSubmitController(previousCard) { Shell = Shell };
                }
                else 
                {
                    GlobalLogger.Instance.Info("CardIssuingService.onCreditCardWindow() - CardProcessingWnd - Manual");
                    cc = new CardSubmitController() { Shell = Shell };
                }

                // The forwarding delegate is rebound to the new controller on every opening and
                // remains bound after the window closes.
                this.LoadedToCreditCardInt = new LoadedToCreditCardInterface(cc.OnDataLoaded);
                
                ccInterface.Controller = cc;
                cc.CheckComments();
                ccInterface.FillSpecialFiled();
                ccInterface.ShowDialog();
            }
        }
        /// <summary>
        /// Startup sequence: log identity, hook the readers' Ready notice, enable external
        /// validation, run the base startup, then apply image settings and license path. It then
        /// builds the menu, starts the SendKeys work item, shows license messages, initialises
        /// readers, saves settings and checks settings errors. Network drives and screening come
        /// last.
        /// </summary>
        protected override void OnRunStarted()
        {
            GlobalLogger.Instance.Info("----------------------------------------------------------------------------------------");
            GlobalLogger.Instance.Info ("WizzForms v." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

            SaveMachine();
            SaveUser();

            // The handler is attached before base startup and reader initialisation so that the
            // ready notice is not missed.
            CardReadersManager.Instance.Ready += () => NotificationManager.Instance.NotifyInfo(Properties.Resources.WizzFormsIsReady);
            if (_cfgutils.EnableIdValidation)
            {
                ValidationContainer.Instance.ExternalValidation?.Enable();
            }
            base.OnRunStarted();

            FileNameFormatter.NameStation = _cfgwf.NameStation;

            // A stored name of exactly "Regula Page Reader" is replaced by
            // RegulaCardReader.ReaderName, so the later comparisons against ReaderName match.
            if (_pageCfg.NamePageReader == "Regula Page Reader")
            { 
                _pageCfg.NamePageReader = RegulaCardReader.ReaderName; 
            }


            // Pushes the page-reader image options into the keeper; OnSettingMmmReader repeats
            // this after the settings dialog is confirmed.
            ScanImagesKeeper.Instance.RefreshImageSettings(
                _pageCfg.ShowSaveImageDialog, 
                _pageCfg.AutoCaptureSingleImageForPassports, 
                _pageCfg.AutoSaveImg, 
                _pageCfg.NormalImage,
                _pageCfg.IrImage,
                _pageCfg.UvImage
                );

            LicenseProvider.SetAppPath(ApplicationSettings.Default.AppPath);

            GlobalLogger.Instance.Info("CreateMenu - started");
            CreateMenu();
            GlobalLogger.Instance.Info("CreateMenu - end");

            GlobalLogger.Instance.Info("AddDependingWorkItems - started");
            AddDependingWorkItems();
            GlobalLogger.Instance.Info("AddDependingWorkItems - end");

            ShowTrialMessage();

            _wi = this;
            GlobalLogger.Instance.Info("InitializeReader - started");
            InitializeReader();
            GlobalLogger.Instance.Info("InitializeReader - end");

            ShowWarningExpirienceLicense();

            ProcessFirstRun();

            _cfg.Save(true);

            GlobalLogger.Instance.Info("Check settings - started");
            CheckSettingsErrors();
            Utils.MigrateImageSettings();
            Utils.SetDefaultPaths();
            GlobalLogger.Instance.Info("Check settings - end");
            // The flag is set only after the menu and the settings checks have completed.
            CardReadersManager.Instance.ContexMenuIsLoaded = true;

            CheckNetworkDrives();

            // Screening is created only when both the service list and the token are non-empty.
            // Until then Screening stays null, which ProcessValidation and OnCardCreated treat as
            // screening off.
            if(!string.IsNullOrEmpty(_cfgScreening.Services) && ! string.IsNullOrEmpty(_cfgScreening.OffendersCheckToken))
            {
                ValidationContainer.Instance.Screening = new ScreeningService();
            }

            GlobalLogger.Instance.Info("OnRunStarted - end");
        }

        /// <summary>
        /// Only logs the Windows account name; a failure to read it is logged as a warning and
        /// startup continues.
        /// </summary>
        private void SaveUser()
        {
            try
            {
                System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent();
                GlobalLogger.Instance.Info("Current user: " + user.Name);
            }
            catch (Exception)
            {
                GlobalLogger.Instance.Warning("Current user: Error");
            }
        }

        /// <summary>
        /// Logs the machine name, with the same warning-on-failure behaviour as SaveUser.
        /// </summary>
        private void SaveMachine()
        {
            try
            {
                GlobalLogger.Instance.Info("Machine: " + Environment.MachineName);
            }
            catch (Exception)
            {
                GlobalLogger.Instance.Warning("Machine: Error");
            }
        }

        /// <summary>
        /// Refreshes the network drive information first, then tries to connect the drive behind
        /// each of the four configured output folders.
        /// </summary>
        private void CheckNetworkDrives()
        {
            GlobalLogger.Instance.Info("OnRunStarted - CheckNetworkDriver");
            
            NetworkUtils.UpdateNetworkDriveInfo();
            NetworkUtils.ConnectNetworkDrive(_cfgwf.PathSaveImage);
            NetworkUtils.ConnectNetworkDrive(_cfgwf.PathSaveFace);
            NetworkUtils.ConnectNetworkDrive(_cfgwf.PathSaveSignature);
            NetworkUtils.ConnectNetworkDrive(_cfgwf.ExportLogFolderPath);

        }

        /// <summary>
        /// Shows a permissions error and logs the details when settings could not be accessed, then
        /// clears SaveErrors.
        /// </summary>
        private void CheckSettingsErrors()
        {
            if (SettingsBase.HasErrors)
            {
                MessageService.Error("Cannot access settings. Make sure you have enough permissions.", "Error");
                GlobalLogger.Instance.Info(SettingsBase.PrintErrors());
            }
            DalviVia.Configuration.SettingsBase.SaveErrors = false;
        }

        protected override void OnTerminated()
        {
            // Shutdown order: dispose external validation, the stripe reader, the barcode scanner
            // and the reader manager, then every open form, then base termination and ExitThread.
            // The logger is closed last so that the final messages are still written.
            GlobalLogger.Instance.Info("OnTerminated - started");
            (ValidationContainer.Instance.ExternalValidation as IDisposable)?.Dispose();
            FormCollection listForm = System.Windows.Forms.Application.OpenForms;

            SELVARIA.MainWorkItemBase.Reader.MagneticStripeReader.Dispose();
            SELVARIA.MainWorkItemBase.Reader.BarcodeScanner.Dispose();
            CardReadersManager.Instance.Dispose();

            var count = listForm.Count;

            try
            {
                // Walks from the last form to the first, which keeps the remaining indexes valid
                // if disposing a form removes it from OpenForms. A form owned by another thread is
                // disposed through BeginInvoke on that thread.
                for (int i = count - 1; i > -1; i--)
                {
                    // Copies i into a local so that each queued lambda captures its own index.
                    int ind = i;
                    if (!listForm[ind].IsDisposed)
                    {
                        if (listForm[ind].InvokeRequired)
                        {
                            listForm[ind].BeginInvoke((Action) (() =>
                            {
                                listForm[ind].Dispose();
                            }));
                        }
                        else
                        {
                            listForm[ind].Dispose();
                        }
                    }
                }
            }
            catch (Exception writeex)
            {
                Console.WriteLine(writeex.Message);
            }

            base.OnTerminated();
            Shell.ExitThread();
            GlobalLogger.Instance.Info("OnTerminated - end");

            GlobalLogger.Instance.Close();
        }

        /// <summary>
        /// Creates the SendKeysWorkItem as a child under a fixed id and runs it immediately.
        /// </summary>
        protected void AddDependingWorkItems()
        {
             var sendKeysWI = WorkItems.AddNew<SendKeysWorkItem>("SendKeysWorkItem");
            sendKeysWI.Run();
        }

        /// <summary>
        /// Builds the tray context menu in display order. Profiles, settings, readers, image
        /// scanning, logging, security, registration, help, about and exit are grouped with
        /// separators.
        /// </summary>
        protected void CreateMenu()
        {

            ContextMenuStrip menuStrip = Shell.ContextMenuStrip;
            // Cancelling the close on ItemClicked keeps the menu open after a click, so several
            // toggles can be changed in one visit.
            menuStrip.Closing += (o, t) =>
            {
                if (t.CloseReason == ToolStripDropDownCloseReason.ItemClicked) t.Cancel = true;
            };
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new EditProfileCommand(this)));

            ToolStripMenuItem cmdProfiles = (ToolStripMenuItem)ToolStripMenuItemEx.CreateMenu(new ProfilesCommand(this));
            menuStrip.Items.Add(cmdProfiles);
            // Registers the profiles dropdown as an extension site, so other work items can add
            // profile entries under that name.
            UIExtensionSites.RegisterSite("ProfilesContextMenuItem", cmdProfiles.DropDownItems);

            var settingsCommand = new SettingsCommand(this);

            var datasourceCommand = new DatabaseCommand(this);
            datasourceCommand.Items.Add(new DataSourceCommand(this));
            settingsCommand.Items.Add(datasourceCommand);



            settingsCommand.Items.Add(new NameStationCommannd(this));
            CustomNamesFormat customFormatNamesCommand = new CustomNamesFormat(this);
            settingsCommand.Items.Add(customFormatNamesCommand);

            settingsCommand.Items.Add(new ValidationSettingsCommand(this));
            settingsCommand.Items.Add(new ScreeningCommand(this));

            settingsCommand.Items.Add(new SetValidAgeCommand(this));
            settingsCommand.Items.Add(new VerifyValidAgeCommand(this));
            settingsCommand.Items.Add(new SelectProfileForScanCommand(this));

            var mapProfileCommand = new ProfileAutoMappingCommand(this);

            mapProfileCommand.Items.Add(new ShowProfilesMappingManagerCommand(this));

            settingsCommand.Items.Add(mapProfileCommand);
            settingsCommand.Items.Add(new RunProfileOnUnrecognizedScan(this));
            settingsCommand.Items.Add(new EnableBables(this));
            settingsCommand.Items.Add(new RemoteInput(this));

            var comWriterCommand = new EnableComWriterCommand(this);
            comWriterCommand.Items.Add(new ShowComWriterSettingsCommand(this));
            settingsCommand.Items.Add(comWriterCommand);

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(settingsCommand));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new PassThroughRawScanCommand(this)));

            // readers section
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));
            // Concatenation produces "Reader/Scanner #1" and "Reader/Scanner #2" for the stripe
            // reader and the barcode scanner.
            string textPattern = "Reader/Scanner #";
            MagneticStripeReaderCommand magneticStripeReader = new MagneticStripeReaderCommand(this);
            magneticStripeReader.Text = textPattern + 1;
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(magneticStripeReader));

            BarcodeScannerCommand barcodeScannerCommand = new BarcodeScannerCommand(this);
            barcodeScannerCommand.Text = textPattern + 2;
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(barcodeScannerCommand));

            var ImageScannerCommand = new SelectImageScanning(this);
            ImageScannerCommand.Items.Add(new SettingMmmReaderCommand(this));
            ImageScannerCommand.Items.Add(new SelectTTScan_EnableBack(this));
            ImageScannerCommand.Items.Add(new SelectTTScan_EnableFront(this));
            ImageScannerCommand.Items.Add(new EnableSaveFaceImage(this));
            ImageScannerCommand.Items.Add(new EnableSaveSignature(this));
            ImageScannerCommand.Items.Add(new TemplateFileNameCommand(this));
            ImageScannerCommand.Items.Add(new SelectSaveScanImage(this));
            ImageScannerCommand.Items.Add(new SelectFolderSaveFace(this));
            ImageScannerCommand.Items.Add(new SelectFolderSaveSignature(this));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(ImageScannerCommand));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new ScanTT800(this)));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new SaveUnrecognizedCommand(this)));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new RawLogCommand(this, ApplicationSettings.Default.AppPath)));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new SaveLogCommand()));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new RunOnStartupCommand(this)));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new EnableSecurityCommand(this)));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new EditPasswordCommand(this)));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new RegistrationCommand(this)));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new CheckNewVersionCommand(this)));


            var helpingSection = new HelpSectionCommand(this);
            helpingSection.Items.Add(new LogsCollectorCommand(this));
            helpingSection.Items.Add(new HelpCommand(this));
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(helpingSection));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(new AboutCommand(this)));

            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(UICommand.Separator));
            var exitCommand = new ExitCommand(this);
            exitCommand.Shortcut = Keys.None;
            menuStrip.Items.Add(ToolStripMenuItemEx.CreateMenu(exitCommand));

            // With security on, the menu is locked as soon as it is built.
            if (_cfg.EnableSecurity)
            {
                LockContextMenu();
            }
        }
        /// <summary>
        /// Checks top-level items only, matching them by text. Enable Security, About, Help and the
        /// literal "E&amp;xit" (with its mnemonic ampersand) stay usable. Every other item gets
        /// Enabled = !EnableSecurity, so calling this with security off re-enables them.
        /// </summary>
        public void LockContextMenu()
        {
            foreach (var item in Shell.ContextMenuStrip.Items)
            {
                ToolStripMenuItemEx cmd = item as ToolStripMenuItemEx;
                if (cmd != null && 
                    !(cmd.Text == Properties.Resources.EnableSecurity) && 
                    !(cmd.Text == Properties.Resources.About) &&
                    !(cmd.Text == "E&xit") &&
                    !(cmd.Text == Properties.Resources.Help))
                {
                    cmd.Enabled = !_cfg.EnableSecurity;
                }
            }
        }




        /// <summary>
        /// Runs once. On an unregistered first run it sets the COM baud rate to 9600, saves it and
        /// shows the taskbar hint. The first-run flag is then cleared and saved.
        /// </summary>
        private void ProcessFirstRun()
        {
            DalviVia.Configuration.WizzForms.AssemblySettings asmConfig = DalviVia.Configuration.WizzForms.AssemblySettings.Default;
            if (!asmConfig.IsFirstRun)
            {
                return;
            }

            if (!DalviVia.LicenseManager.License.License.IsRegistered())
            {
                MainWorkItemBaseSettings.Default.COMPortBaudRate = 9600;
                MainWorkItemBaseSettings.Default.Save(true);
                string startMessage = "WizzForms is running and available in your Taskbar"
                                      + Environment.NewLine +
                                      "Right click on WF icon to setup your reader and configure profiles.";

                NotificationManager.Instance.NotifyInfo(startMessage);
            }

            asmConfig.IsFirstRun = false;
            asmConfig.Save(true);
        }

        /// <summary>
        /// Shown only on unregistered installs. The remaining scan count and a newline character
        /// are passed as format arguments to the resource text, and answering Yes opens the
        /// registration form.
        /// </summary>
        private void ShowTrialMessage()
        {
            if (DalviVia.LicenseManager.License.License.IsRegistered())
            {
                return;
            }

            string text = String.Format(Properties.Resources.EvalStartMessage2, DalviVia.LicenseManager.License.License.ScanRemainder, '\n');

            using (TrialMessage frm = new TrialMessage(System.Windows.Forms.Application.ProductName, text))
            {

                if (frm.ShowDialog() != DialogResult.Yes)
                {
                    return;
                }
            }

            using (var regForm = new RegistrationForm())
            {

                regForm.ShowDialog();
            }

        }

        /// <summary>
        /// Sets _isTrialWaiting and shows the WPF wait window on a background STA thread. The
        /// caller then blocks on the event until that window closes.
        /// </summary>
        private void ShowTrialWaitWindow()
        {
            _isTrialWaiting = true;
            try
            {
                // The finally block always signals the event, so the caller wakes even if creating
                // or showing the window throws.
                var completedEvent = new AutoResetEvent(false);
                var thread = new Thread(() =>
                {
                    try
                    {
                        Window window = new TrialWaitWindow();

                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.Topmost = true;
                        new System.Windows.Interop.WindowInteropHelper(window);

                        window.ShowDialog();
                    }
                    catch (System.Exception ex)
                    {
                        SELVARIA.Shared.ErrorHelper.Instance.ProcessException(ex);
                    }
                    finally
                    {
                        completedEvent.Set();
                    }
                    
                })
                { IsBackground = true };
                // WPF windows need an STA thread; IsBackground keeps this thread from holding the
                // process open.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.Start();
                completedEvent.WaitOne();
                
            }
            catch (Exception ex)
            {
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(ex);
            }
            finally
            {
                // Cleared in finally, so scans are accepted again even after a failure.
                _isTrialWaiting = false;
            }
        }

        /// <summary>
        /// Only registered installs are checked. The warning window opens modally when
        /// IsNecessaryUpdate reports that the license needs attention.
        /// </summary>
        private void ShowWarningExpirienceLicense()
        {
            if (DalviVia.LicenseManager.License.License.IsRegistered() == false)
            {
                return;
            }

            ExpiriedProgam program = DalviVia.LicenseManager.License.License.IsLicenseNearExpirience();
            if (program.IsNecessaryUpdate())
            {
                var licenseWarningsWin = new LicenseWarningsWindow(program);
                licenseWarningsWin.ShowDialog();
            }
        }

        /// <summary>
        /// Starts a manual image scan only when the configured reader type is Page or Regula and
        /// that reader exists and is enabled; otherwise the event is ignored.
        /// </summary>
        [EventSubscription("event://MmmSaveImage", ThreadOption.UserInterface)]
        public virtual void onMmmSaveImage(object sender, EventArgs e)
        {
            var typeOfReader = (eReader)_pageCfg.TypeOfReader;

            if (typeOfReader != eReader.Page && typeOfReader != eReader.Regula)
            {
                return;
            }

            var reader = CardReadersManager.Instance.GetReader(typeOfReader);
            if (reader == null || !reader.Enabled)
            {
                return;
            }

            (reader as IPageReader).SetManualImageScan();
        }

        /// <summary>
        /// Runs on the publisher's thread. The old dialog-type state, reader name and Regula flag
        /// are captured before the dialog, so the changes can be compared afterwards. Cancelling
        /// leaves everything untouched.
        /// </summary>
        [EventSubscription("event://SettingMmmReader", ThreadOption.Publisher)]
        public void OnSettingMmmReader(object sender, EventArgs e)
        {
            try
            {
                using (SettingPageReader form = new SettingPageReader())
                {
                    var oldImageCompositionStatus = _pageCfg.ImageDialogType == (int)ScanImageDialogType.None;
                    var oldNamePageReader = _pageCfg.NamePageReader;

                    var oldRegulaPageReader = _pageCfg.NamePageReader == RegulaCardReader.ReaderName;
                    var readers = CardReadersManager.Instance.GetActiveReaders();
                    form.ReadersInitialise(readers);

                    if (form.ShowDialog() != DialogResult.OK)
                    { return; }

                    ScanImagesKeeper.Instance.RefreshImageSettings(
                        _pageCfg.ShowSaveImageDialog, 
                        _pageCfg.AutoCaptureSingleImageForPassports, 
                        _pageCfg.AutoSaveImg, 
                        _pageCfg.NormalImage,
                        _pageCfg.IrImage,
                        _pageCfg.UvImage
                        );

                    var newImageCompositionStatus = _pageCfg.ImageDialogType == (int)ScanImageDialogType.None;
                    // The F9 hotkey is registered or unregistered only when the dialog type moves
                    // to or from None.
                    if (oldImageCompositionStatus != newImageCompositionStatus)
                    {
                        if (_pageCfg.ImageDialogType != (int)ScanImageDialogType.None)
                        {
                            Application.RegisterHotKeyButtonFor3mDialog();
                            NotificationManager.Instance.NotifyInfo("Hot key F9 is now enabled!");
                        }
                        else
                        {
                            Application.UnRegisterHotKeyButtonFor3mDialog();
                            NotificationManager.Instance.NotifyInfo("Hot key F9 is now disabled!");
                        }
                    }


                    var currentRegulaPageReader = _pageCfg.NamePageReader == RegulaCardReader.ReaderName;
                    // The Regula reader is added or removed only when the selection moves to or
                    // from Regula.
                    if (currentRegulaPageReader != oldRegulaPageReader)
                    {
                        if (currentRegulaPageReader)
                        {
                            CardReadersManager.Instance.AddReader(eReader.Regula);
                            NotificationManager.Instance.NotifyInfo("Reader is ready!");
                        }
                        else
                        {
                            CardReadersManager.Instance.RemoveReader(eReader.Regula);
                        }
                    }


                    // TypeOfReader is recomputed from the chosen name and saved even when the name
                    // did not change.
                    _pageCfg.TypeOfReader = (int)CardReadersManager.Instance.GetBySerial(_pageCfg.NamePageReader);
                    _pageCfg.Save(true);

                    if (_pageCfg.NamePageReader == oldNamePageReader)
                    {
                        return;
                    }

                    // Switching to a non-Regula reader swaps readers on a background task. For
                    // example, going from Regula to another name first removes Regula above, then
                    // runs RefreshReaders for the old and new names. Choosing "None" skips the
                    // ready notice.
                    if (_pageCfg.NamePageReader != RegulaCardReader.ReaderName)
                    {
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            RefreshReaders(oldNamePageReader, _pageCfg.NamePageReader);
                            if (_pageCfg.NamePageReader != "None")
                                NotificationManager.Instance.NotifyInfo("Reader is ready!");
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                SELVARIA.Shared.ErrorHelper.Instance.ProcessException(ex);
            }
        }

        /// <summary>
        /// Removes any existing entry for the new reader as well as the old one, then activates the
        /// new one, so it starts from a fresh entry.
        /// </summary>
        private void RefreshReaders(string oldReader, string newReader)
        {
            var readerManager = CardReadersManager.Instance;
            readerManager.RemoveBySerial(newReader);
            readerManager.RemoveBySerial(oldReader);
            readerManager.ActivateBySerial(newReader);
        }

        /// <summary>
        /// Shows the save-image dialog only when its Status() allows it. On confirmation, it sets
        /// the file name and starts capture on the chosen reader. With no reader chosen, it logs a
        /// warning and nothing is captured.
        /// </summary>
        [EventSubscription("event://SaveImageDialog", ThreadOption.UserInterface)]
        public void onSaveImageDialog(object sender, EventArgs e)
        {
            try
            {
                SaveImageDialogForm myDialog = new SaveImageDialogForm();
                myDialog.Activate();
                myDialog.Focus();
                if (myDialog.Status())
                {
                    var result = myDialog.ShowDialog();//show the form, as a modal dialog box

                    // The dialog result is a nullable bool, so only an explicit true proceeds.
                    if (result == true)
                    {
                        var newFileName = myDialog.GetFileName();
                        var selectedReader = myDialog.GetSelectedReader();
                        if (selectedReader == null)
                        {
                            GlobalLogger.Instance.Warning("AutoImageCapture: no reader!");
                            return;
                        }
                        ImageProcessing.Save.ImageSaver.SetNameFile(newFileName);
                        CardReadersManager.Instance.StartCaptureImageM280(selectedReader);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "onSaveImageDialog");
            }

        }

    }
}
