// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>A named place that shows a view (SELVARIA's MainWorkItemBase: MainWorkspace.Show(view)).</summary>
    public interface IWorkspace
    {
        void Show(object smartPart);
    }
}
