using System;
using DalviVia.InternalValidation;
using DalviVia.UI;
using DalviVia.Validation.Common.Abstractions;
using DalviVia.WF.Logging;

namespace DalviVia.ValidationServices.UI.ValidationSettings
{
    /// <summary>
    /// The authentication settings window's model: what the external validator reports about
    /// its engine and licence, the engine's check level and the details window's options, which
    /// ApplySettings saves.
    /// </summary>
    public class ValidationSettingsVM : PropertyHasChanged
    {
        private static readonly ValidationServicesAssemblySettings _cfg = ValidationServicesAssemblySettings.Default;

        private readonly IExternalValidator _validator = ValidationContainer.Instance.ExternalValidation;
        private int _level;
        private bool _autoShowDetailsForFailed;
        private bool _topmostDetails;

        public ValidationSettingsVM()
        {
            _level = InternalValidationSettings.ValidationSettings.Level;
            _autoShowDetailsForFailed = _cfg.AutoShowDetailsForFailed;
            _topmostDetails = _cfg.TopmostValidationDetailsV;
        }

        /// <summary>
        /// Whether the engine has started.
        /// </summary>
        public bool Enabled => _validator?.Enabled == true;

        public string SdkVersion => _validator?.SdkVersion?.ToString() ?? "-";

        public string SdkDataVersion => _validator?.SdkDataVersion?.ToString() ?? "-";

        /// <summary>
        /// The licence's expiry date, or "-" while none is known.
        /// </summary>
        public string SdkExpirationDate
        {
            get
            {
                var date = _validator?.SdkExpirationDate ?? DateTime.MaxValue;
                return date == DateTime.MaxValue ? "-" : date.ToShortDateString();
            }
        }

        public string SdkLicenseInfo => _validator?.SdkLicenseInfo;

        /// <summary>
        /// The engine's last start-up error, if any.
        /// </summary>
        public string SdkInfo => _validator?.SdkInfo;

        /// <summary>
        /// This computer's id for a licence request; the window copies it to the clipboard.
        /// </summary>
        public string HardwareID => _validator?.HardwareID;

        /// <summary>
        /// How strictly the engine checks documents.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                if (_level == value)
                {
                    return;
                }

                _level = value;
                OnPropertyChanged("Level");
            }
        }

        public bool AutoShowDetailsForFailed
        {
            get { return _autoShowDetailsForFailed; }
            set
            {
                if (_autoShowDetailsForFailed == value)
                {
                    return;
                }

                _autoShowDetailsForFailed = value;
                OnPropertyChanged("AutoShowDetailsForFailed");
            }
        }

        public bool TopmostValidationDetailsV
        {
            get { return _topmostDetails; }
            set
            {
                if (_topmostDetails == value)
                {
                    return;
                }

                _topmostDetails = value;
                OnPropertyChanged("TopmostValidationDetailsV");
            }
        }

        /// <summary>
        /// Saves the engine's settings file when the level changed, and the window options.
        /// </summary>
        public void ApplySettings()
        {
            try
            {
                InternalValidationSettings.ValidationSettings.Level = _level;
                if (InternalValidationSettings.SaveSettings())
                {
                    GlobalLogger.Instance.Info("Authentication level set to " + _level);
                }

                _cfg.AutoShowDetailsForFailed = _autoShowDetailsForFailed;
                _cfg.TopmostValidationDetailsV = _topmostDetails;
                _cfg.Save(true);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot save the authentication settings", "ApplySettings");
            }
        }
    }
}
