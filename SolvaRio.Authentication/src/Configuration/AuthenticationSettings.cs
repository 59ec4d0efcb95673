using System;

namespace SolvaRio.Authentication.Configuration
{
    /// <summary>
    /// The engine settings the program keeps as JSON (AuthenticationSettings.json) and saves when
    /// Level changes.
    /// </summary>
    public class AuthenticationSettings : ICloneable
    {
        /// <summary>
        /// How strictly the engine checks documents.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// A copy that later changes to this instance do not reach.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
