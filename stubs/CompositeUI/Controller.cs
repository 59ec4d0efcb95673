// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// Base class of the program's controllers (WizzForms's CardSubmitController, SendKeySettingsController).
    /// They use it only as a base class, so it has no members; a controller built through a work
    /// item (Items.AddNew) gets its [ServiceDependency] properties and event attributes handled by
    /// build-up like any other object.
    /// </summary>
    public class Controller
    {
    }
}
