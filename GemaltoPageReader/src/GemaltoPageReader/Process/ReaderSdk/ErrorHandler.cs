/*
 * Builds and logs messages for SDK error codes and decides which ones are forwarded to the onError
 * callback. NonCriticalError only logs and returns the text. CriticalError also forwards it. The
 * SDK error callback sorts codes into warnings, forwarded errors and logged-only errors.
 */
using System;
using MMM.Readers;
using MMM.Readers.FullPage;
using DalviVia.WF.Logging;
using SdkReader = MMM.Readers.FullPage.Reader;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk
{
    internal class ErrorHandler
    {
        private readonly Action<String> _onError;

        internal ErrorHandler(Action<String> onError)
        {
            _onError = onError;
        }

        /// <summary>
        /// Looks up the SDK text for the code. If that lookup itself fails, the lookup's own code
        /// is shown instead. For example, with critical false, userMessage "X" and a successful
        /// lookup, the result is "NonCriticalError:X; &lt;code&gt; -&gt; &lt;sdk text&gt;".
        /// </summary>
        internal static string NonCriticalError(ErrorCode code, String userMessage = "", Boolean critical = false)
        {
            GlobalLogger.Instance?.Error($"ErrorHadler: Critical: {critical}; ErrorCode: {code}");
            var errorMessage = string.Empty;
            var inner = SdkReader.GetErrorMessage(code, ref errorMessage);
            string msg = critical ? "CriticalError:" : "NonCriticalError:";
            if (inner == ErrorCode.eNone)
            {
                msg += $"{userMessage}; {code} -> {errorMessage}";
            }
            else
            {
                msg += $"{userMessage}; {code} -> Inner Error: {inner}";
            }
            GlobalLogger.Instance?.Error(msg);
            return msg;
        }

        /// <summary>
        /// Same message, prefixed "CriticalError:", then passed to the callback given at
        /// construction, if any.
        /// </summary>
        internal void CriticalError(ErrorCode code, String userMessage = "")
        {
            var msg = NonCriticalError(code, userMessage, true);
            _onError?.Invoke(msg);
        }

        internal void SdkErrorHandler(ErrorCode code, String mes)
        {
            var msg = $"SdkErrorHandler: {code} -> {mes}";

            var minorErorrs = new []
                                  {
                                      ErrorCode.eEndOfFile,                 //98
                                      ErrorCode.eScannerNotFound,           //2
                                      ErrorCode.eAlreadyOpen,               //3
                                  };

            // End of file, scanner not found and already open are logged as warnings only.
            if (Array.IndexOf(minorErorrs, code) >= 0)
            {
                GlobalLogger.Instance?.Warning(msg);
            }
            else if (Array.IndexOf(new[]
                                       {
                                           ErrorCode.eReaderIsBusy,          //22
                                           ErrorCode.eError,                 //1
                                       }, code) >=0)
            {
                // Reader busy and the generic error are the only codes forwarded to the callback.
                // In IpcClientController that callback leads to process exit.
                GlobalLogger.Instance.Error(msg);
                _onError?.Invoke(msg);
                
            }
            else
            {
                // Any other code is logged as an error but not forwarded.
                GlobalLogger.Instance?.Error(msg);
            }
        }

        internal void SdkWarningHandle(WarningCode code, String mes)
        {
            GlobalLogger.Instance?.Warning($"SdkWarningHandler: {code} -> {mes}");
        }
    }
}
