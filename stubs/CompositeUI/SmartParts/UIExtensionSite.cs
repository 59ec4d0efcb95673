// Stand-in replacement for the Composite UI Application Block (Microsoft.Practices.CompositeUI),
// written from this program's callers in SELVARIA and WizzForms; only the members they use.
//
// Namespace: WizzForms's SendKeys/SendKeysWorkItem.cs names the type UIExtensionSite but imports
// only Microsoft.Practices.CompositeUI.EventBroker, .Utility and .SmartParts (and no
// Microsoft.Practices.CompositeUI.UIElements). The two site types therefore live in .SmartParts,
// the one of those namespaces that is about UI, so that file compiles as it is.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>
    /// A menu place registered under a name. The only kind of site the program registers is a
    /// ToolStripItemCollection (WizzForms's WorkItem: a menu item's DropDownItems), so the site works on it
    /// directly (gap G3: no adapter factories).
    /// </summary>
    public class UIExtensionSite
    {
        private readonly ToolStripItemCollection _target;
        private readonly List<ToolStripItem> _added = new List<ToolStripItem>();

        internal UIExtensionSite(ToolStripItemCollection target)
        {
            _target = target;
        }

        /// <summary>Appends the item to the registered collection and returns it.</summary>
        public TElement Add<TElement>(TElement uiElement) where TElement : ToolStripItem
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException(nameof(uiElement));
            }
            _target.Add(uiElement);
            _added.Add(uiElement);
            return uiElement;
        }

        /// <summary>Removes the items this site added; items put there by other code stay.</summary>
        public void Clear()
        {
            foreach (ToolStripItem item in _added)
            {
                _target.Remove(item);
            }
            _added.Clear();
        }
    }

    /// <summary>The sites of one work item (WizzForms reaches them as RootWorkItem.UIExtensionSites).</summary>
    public class UIExtensionSiteCollection
    {
        private readonly Dictionary<string, UIExtensionSite> _sites = new Dictionary<string, UIExtensionSite>();

        internal UIExtensionSiteCollection()
        {
        }

        /// <summary>Throws KeyNotFoundException when no site has this name.</summary>
        public UIExtensionSite this[string siteName]
        {
            get
            {
                UIExtensionSite site;
                if (!_sites.TryGetValue(siteName, out site))
                {
                    throw new KeyNotFoundException("No UI extension site is registered as '" + siteName + "'.");
                }
                return site;
            }
        }

        /// <summary>Registers a ToolStripItemCollection under a name; other kinds of site are refused.</summary>
        public void RegisterSite(string siteName, object uiElement)
        {
            ToolStripItemCollection items = uiElement as ToolStripItemCollection;
            if (items == null)
            {
                throw new ArgumentException("Only a ToolStripItemCollection can be registered as a UI extension site.", nameof(uiElement));
            }
            if (_sites.ContainsKey(siteName))
            {
                throw new ArgumentException("A UI extension site is already registered as '" + siteName + "'.", nameof(siteName));
            }
            _sites.Add(siteName, new UIExtensionSite(items));
        }
    }
}
