/*
 * Menu command that opens the TWAIN source selection dialog and routes any exception from it to
 * the shared error helper, so a failing source selection does not escape Execute.
 */
using System;
using DalviVia.UI;
using SELVARIA.UICommands;
using DalviVia.TechTrex;
using System.Windows.Forms;
using SELVARIA.Shared;

namespace WizzForms.Commands
{
    class SelectTWIANSource : UICommand
    {
        readonly WorkItem _wi;
        public SelectTWIANSource(WorkItem wi)
            :base()
        {
            _text = "Select TWAIN Source";
            _wi=wi;
        }

        public override void Execute(object argument)
        {
            try
            {
                AcquireDialog.SelectSource();

            }
            catch (Exception e)
            {
                ErrorHelper.Instance.ProcessException(e);
            }
        }
    }
}
