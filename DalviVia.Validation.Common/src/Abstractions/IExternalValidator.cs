/*
 * Contract for an external document validation engine: it can be switched on and off, reports its
 * SDK version, data version, licence and expiry, and hands back the test results, the face image
 * and the OCR output asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVARIA.Shared;

namespace DalviVia.Validation.Common.Abstractions
{
    public interface IExternalValidator
    {
        EGeneralResult Result { get; }
        ValidationEngine Engine { get; }
        bool Enabled { get; }
        Version SdkVersion { get; }
        Version SdkDataVersion { get; }
        DateTime SdkExpirationDate { get; }
        string SdkLicenseInfo { get; }
        string SdkInfo { get; }
        string HardwareID { get; }
        string UpdatesValidationURI { get; }

        /// <summary>
        /// Details of document validation.
        /// </summary>
        string ValidationStatusDetails { get; }

        void Enable();
        void Disable();
        bool Submit();
        /// <summary>
        /// Each entry is a ValidationTestResult carrying its own result code and source engine.
        /// </summary>
        Task<List<ValidationTestResult>> GetResultsAsync();
        Task<byte[]> GetFace();
        void ClearResults();
        Task<IcardReaderResult> GetOcrResultAsync();
        void WaitForInit();
    }
}
