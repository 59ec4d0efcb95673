/*
 * Saves the card comment on Ctrl+S when comments are enabled in the settings. It shows a marquee
 * in the work item's progress service, fires the update card event for subscribers to do the
 * saving and then reports Saved.
 */
using SELVARIA.MainWorkItemBase;
using SELVARIA.Shared;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using System;
using System.Windows.Forms;

namespace SELVARIA.UICommands
{
    public class UpdateCardCommand : UICommand
    {
        private WorkItem _wi;

        private MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;

        public UpdateCardCommand(WorkItem wi)
        {
            _shortcut = Keys.S | Keys.Control;
            _text = UICommands_Resources.SaveComment;
            _wi = wi;
        }

        /// <summary>
        /// Looked up from the work item's services on every access, not cached.
        /// </summary>
        public IProgressService ProgressService
        {
            get { return _wi.Services.Get<IProgressService>(); }
        }

        public override void Execute(object argument)
        {
            // With comments off the command does nothing, not even a progress message.
            if (cfg.Comments)
            {
                ProgressService.SetProgress(OperationProgressInfo.CreateMarque("Saving..."));


                // Saving happens in the event subscribers; the Saved report follows the Fire call
                // whatever they did.
                _wi.EventTopics["event://UpdateCard"].Fire(this, EventArgs.Empty,
                    _wi, PublicationScope.WorkItem);
                // Zero values end the marquee with a plain Saved message.
                ProgressService.SetProgress(new OperationProgressInfo("Saved", 0, 0));
            }
        }
    }
}
