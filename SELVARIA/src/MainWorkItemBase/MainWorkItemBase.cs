/*
 * Abstract base for a composite-UI work item that is bound to a shell form of type T. OnRunStarted
 * fixes the setup order: derived classes create the menu, add controls and add dependent work
 * items, and then the item is activated. Every card-created event is republished globally as
 * CardProcessed. This class also subscribes to CardProcessed; that handler shows the result
 * control, restarts the timer and sets progress back to Ready. Parsing errors optionally save the
 * raw data and then reset the timer and progress in the same way. Handlers that touch the shell
 * re-enter themselves on its UI thread through Invoke.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using SELVARIA.Shared;
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using DalviVia.WF.Logging;

namespace SELVARIA.MainWorkItemBase
{
    public abstract class MainWorkItemBase<T> : WorkItemBase where T : Form
    {
        /// <summary>
        /// Controls supplied by derived classes. _result is the control shown in MainWorkspace for
        /// each processed card.
        /// </summary>
        protected ToolStripItem _cardEditor;
        protected UserControl _history;
        protected UserControl _result;
        protected UserControl _counter;

        protected MouseMessageHandler _messageHandler = new MouseMessageHandler();

        public virtual T Shell
        {
            // Yields null when the registered Form service is not a T, because "as" returns null
            // instead of throwing.
            get { return Services.Get<Form>() as T; }
        }

        /// <summary>
        /// Marked as required, so the container has to supply it when the work item is built.
        /// </summary>
        [ServiceDependency(Required = true)]
        public ISavingService SavingService { get; set; }

        public IProgressService ProgressService
        {
            get
            {
                return Services.Get<IProgressService>();
            }
        }

        protected IWorkspace MainWorkspace
        {
            get
            {
                // Looked up by name on every access. The name has to match a workspace registered
                // with this work item.
                return Workspaces["MainWorkspace"];
            }
        }

        protected IWorkspace HistoryWorkspace
        {
            get
            {
                return Workspaces["HistoryWorkspace"];
            }
        }

        protected IWorkspace CounterWorkspace
        {
            get
            {
                return Workspaces["CounterWorkspace"];
            }
        }

        /// <summary>
        /// Published with global scope, so subscribers outside this work item also receive it.
        /// </summary>
        [EventPublication("event://CardProcessed", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<Tuple<string, Card>>> CardProcessed;

        [EventSubscription("event://CardCreated", ThreadOption.UserInterface)]
        public virtual void OnCardCreated(object sender, DataEventArgs<Tuple<string, Card>> e)
        {
            // Forwards the same data unchanged, so every created card is republished as processed.
            OnCardProcessed(e.Data);
        }

        [EventSubscription("event://CardProcessed", ThreadOption.UserInterface)]
        public virtual void OnCardProcessed(object sender, EventArgs e)
        {
            // When called off the UI thread, the method re-enters itself through Invoke so the
            // remaining steps run on the shell's thread. Invoke blocks the caller until those
            // steps finish.
            if (Shell.InvokeRequired)
            {
                Shell.Invoke((MethodInvoker) delegate
                    {
                        OnCardProcessed(sender, e);
                    });
                return;
            }

            MainWorkspace.Show(_result);

            RestartTimer();
            ProgressService.SetProgress(OperationProgressInfo.Ready);

        }

        [EventSubscription("event://CardParsingErrorEvent", ThreadOption.UserInterface)]
        public void OnCardParsingError(object sender, DataEventArgs<string> e)
        {
            // The raw text of an unrecognized card is saved only when the external configuration
            // flag is on.
            if (ExternalConfig.SaveUnrecognizedCard)
                SavingService.SaveUnrecognized(e.Data);

            if (Shell.InvokeRequired)
            {
                Shell.Invoke((MethodInvoker)delegate
                {
                    OnCardParsingError(sender, e);
                });
                return;
            }
            RestartTimer();
            ProgressService.SetProgress(OperationProgressInfo.Ready);
        }

        /// <summary>
        /// Base setup runs first. The three abstract steps then run in this order, and Activate
        /// comes last, so the item becomes active only after its menu, controls and child items
        /// exist.
        /// </summary>
        protected override void OnRunStarted()
        {
            base.OnRunStarted();
            CreateMenu();
            AddControls();
            AddDependingWorkItems();
            Activate();
        }

        protected override void SetReaderReadyProgress()
        {
            ProgressService.SetProgress(OperationProgressInfo.Ready);
        }

        protected override Form GetOwnerForm()
        {
            return Shell;
        }

        protected abstract void CreateMenu();

        protected abstract void AddControls();

        protected abstract void AddDependingWorkItems();

        protected void OnCardProcessed(Tuple<string, Card> data)
        {
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from leaving a null handler to invoke.
            EventHandler<DataEventArgs<Tuple<string, Card>>> handler = CardProcessed;
            if (handler != null)
            {
                var arg = new DataEventArgs<Tuple<string, Card>>(data);
                handler(this, arg);
            }
        }

        /// <summary>
        /// Refreshes the submenus of the opening item before they are shown.
        /// </summary>
        protected void MenuDropDownOpening(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            RefreshMenuItem(menuItem);
        }
        /// <summary>
        /// Walks the whole submenu tree recursively. Items whose command reports RefreshRequired
        /// get ChangeState(null), and nested menu items are searched in the same way.
        /// </summary>
        protected void RefreshMenuItem(ToolStripMenuItem item)
        {
            foreach (var subItem in item.DropDownItems)
            {
                var t = subItem as ToolStripMenuItemEx;
                if (t != null && t.Command.RefreshRequired)
                    t.Command.ChangeState(null);
                var m = subItem as ToolStripMenuItem;
                if (m != null)
                    RefreshMenuItem(m);
            }
        }
        private UserControl GetDeviceStatusControl()
        {
            return null;
        }
    }
}
