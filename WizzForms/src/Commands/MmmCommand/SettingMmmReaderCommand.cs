/*
 * Menu command that fires the page reader settings event topic with global publication scope, so
 * subscribers outside this work item's own scope can also handle it.
 */
using SELVARIA.UICommands;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace WizzForms.Commands.MmmCommand
{
    class SettingMmmReaderCommand : UICommand
    {
        readonly WorkItem _wi;
        public SettingMmmReaderCommand(WorkItem wi)
            : base()
        {
            _text = "Page Reader Settings";
            _wi = wi;
        }

        public override void Execute(object argument)
        { 
            _wi.EventTopics["event://SettingMmmReader"].Fire(this,
            System.EventArgs.Empty, _wi, PublicationScope.Global);
        }
    }
}
