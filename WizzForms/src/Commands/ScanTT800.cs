/*
 * Menu command whose caption shows its keyboard shortcut; executing it fires the
 * TWAIN-enabled-changed event topic on the work item, which is held in a public static field.
 */
using SELVARIA.UICommands;
using System;
using WizzForms.License;
using WizzForms.Views;

namespace WizzForms.Commands
{
    class ScanTT800 : UICommand
    {
        public static WorkItem _wi;
        public ScanTT800(WorkItem wi)
            : base()
        {
            _text = "Scan TT Scan800                   CTRL+F12";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://EnableTwainChanged"].Fire(this, EventArgs.Empty, _wi);
            
        }

    }
}
