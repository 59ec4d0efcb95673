/*
 * A view model for the preview window that waits for both the external validation and the
 * screening results to finish. It then reads the combined code and text from the result keeper and
 * publishes them for binding. The owner passes in delegates to close, hide and signal, and the
 * dispatcher of its UI thread. After construction, call WaitForValidation to start the wait.
 */
using System;
using System.Windows.Threading;
using DalviVia.UI;
using DalviVia.Utils;
using DalviVia.Validation.Common;
using DalviVia.WF.Logging;
using DalviVia.PageReader;
using DalviVia.ValidationServices.UI.ValidationDetails;

namespace DalviVia.ValidationServices.UI.ValidationShortDetails
{
    public class ValidationPreviewVM : PropertyHasChanged
    {
        private int _codeResult;
        private string _codeResultText;

        /// <summary>
        /// Each delegate is called with ?., so any of them may be null.
        /// </summary>
        private Action Close, Hide, Signal;
        private Dispatcher Dispatcher;

        private static ValidationServicesAssemblySettings _cfg = ValidationServicesAssemblySettings.Default;

        public int CodeResult
        {
            get { return _codeResult; }
            set
            {
                // An unchanged value returns early, so bindings are notified only when the value
                // really changes.
                if (_codeResult == value)
                    return;
                _codeResult = value;
                OnPropertyChanged("CodeResult");
            }
        }
        
        public string CodeResultText
        {
            get { return _codeResultText; }
            set
            {
                if (_codeResultText == value)
                    return;
                _codeResultText = value;
                OnPropertyChanged("CodeResultText");
            }
        }

        public ActionCommand ViewDetailsCommand { get; set; }

        public ValidationPreviewVM (Action close, Action hide, Action signal, Dispatcher dispatcher)
        {
            ViewDetailsCommand = new ActionCommand (ViewDetails);
            Close = close;
            Hide = hide;
            Signal = signal;
            Dispatcher = dispatcher;
            // -1 means no result has arrived yet. The field starts at 0, so this assignment also
            // raises a change notification.
            CodeResult = -1;
        }

        public void WaitForValidation()
        {
            var vcont = ValidationContainer.Instance;
            // If the container or a service is missing, a completed task is used instead. WhenAll
            // still finishes, and the result is read even when neither service exists.
            var t1 = vcont?.ExternalValidation?.GetResultsAsync() ?? System.Threading.Tasks.Task.CompletedTask;
            var t2 = vcont?.Screening?.GetResultsAsync() ?? System.Threading.Tasks.Task.CompletedTask;
            System.Threading.Tasks.Task.WhenAll(t1, t2).Next(() => {
                var code = ValidationResultKeeper.Instance.GetCodeResult();

                Signal?.Invoke();

                // The code is cast to int so it can be compared with EGeneralResult values, as the
                // check below does.
                CodeResult = (int)code.Item1;
                CodeResultText = code.Item2;
                // A failed result opens the details automatically when the setting allows it.
                if (_cfg.AutoShowDetailsForFailed && CodeResult == (int)EGeneralResult.Failure)
                    Dispatcher.Invoke(ViewDetails);
            });
        }

        private void ViewDetails()
        {
            try
            {
                // The preview is hidden during the modal details dialog. ShowDialog blocks until
                // the dialog closes, and then the preview is closed.
                Hide?.Invoke();
                var detailsWindow = new ValidationDetailsV { DataContext = new ValidationDetailsVM () };
                detailsWindow.ShowDialog();
                Close?.Invoke();
            }
            catch (Exception exc)
            {
                // Any exception is logged and swallowed, so neither the command nor the automatic
                // path ever sees it.
                GlobalLogger.Instance.Exception(exc, "ViewAuthenticationDetails", "ViewDetails");
            }
        }
    }
}
