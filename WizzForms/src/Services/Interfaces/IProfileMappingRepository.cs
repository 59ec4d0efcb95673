using System.Collections.Generic;
using WizzForms.Automation;

namespace WizzForms.Services.Interfaces
{
    /// <summary>
    /// Reads and writes the profile mappings: which keystroke profile goes with which program.
    /// </summary>
    public interface IProfileMappingRepository
    {
        /// <summary>
        /// The mappings in the order they are tried; empty when none are kept.
        /// </summary>
        List<ProfileMapping> Load();

        /// <summary>
        /// Replaces the kept mappings.
        /// </summary>
        void Save(IEnumerable<ProfileMapping> mappings);
    }
}
