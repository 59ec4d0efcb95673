using System;
using DalviVia.InternalValidation;
using DalviVia.Screening;
using DalviVia.Validation.Common;
using DalviVia.Validation.Common.Abstractions;

namespace DalviVia.ValidationServices
{
    /// <summary>
    /// The program's one holder of its ID checks: the external validator (the authentication
    /// engine, DalviVia.InternalValidation's SolvaRioValidator) and the screening service, which the main program creates
    /// once its settings allow it. The readers, the scan processor and the result windows reach
    /// both through Instance.
    /// </summary>
    public class ValidationContainer
    {
        private static readonly Lazy<ValidationContainer> _instance = new Lazy<ValidationContainer>(() => new ValidationContainer());

        private ValidationContainer()
        {
            ExternalValidation = new SolvaRioValidator();
        }

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static ValidationContainer Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The external validator; created as the SolvaRio validator, which stays idle until
        /// Enable is called (the main program does so when ID validation is switched on).
        /// </summary>
        public IExternalValidator ExternalValidation { get; set; }

        /// <summary>
        /// The screening service, or null while screening is not set up.
        /// </summary>
        public ScreeningService Screening { get; set; }

        /// <summary>
        /// The engine of the external validator (which decides the page reader's calibration);
        /// General when there is none.
        /// </summary>
        public ValidationEngine CurrentEngine
        {
            get { return ExternalValidation?.Engine ?? ValidationEngine.General; }
        }
    }
}
