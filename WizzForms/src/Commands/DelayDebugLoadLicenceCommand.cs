/*
 * Variant of the debug license-load command that returns the base file name only after blocking
 * the calling thread for three seconds.
 */
using SELVARIA.MainWorkItemBase;
using SELVARIA.UICommands;
using System.Threading;

namespace WizzForms.Commands
{
    sealed class DelayDebugLoadLicenceCommand : DebugLoadLicenceCommand
    {
        public DelayDebugLoadLicenceCommand(WorkItemBase wi)
            : base(wi)
        {
        }

        protected override string GetFileName()
        {
            var result = base.GetFileName();
            Thread.Sleep(3000);
            return result;
        }
    }
}
