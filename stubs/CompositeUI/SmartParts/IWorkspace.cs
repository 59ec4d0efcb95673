// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in 028_SELVARIA and 029_WizzForms; only the members they use.
namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>A named place that shows a view (028 MainWorkItemBase: MainWorkspace.Show(view)).</summary>
    public interface IWorkspace
    {
        void Show(object smartPart);
    }
}
