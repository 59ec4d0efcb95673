/*
 * One column delimiter choice in a radio-style group. The caption comes from the delimiter kind,
 * and the item starts checked when the stored delimiter equals that kind's integer value.
 * Executing first calls the owner's EmptyCheks callback, then toggles this item and stores its
 * kind as the delimiter.
 */
using SELVARIA.UICommands;
using DataStore.CsvImport;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.ContextMenu.LogExport.ColumnDelimeter
{
    internal class DelimeterCommand : CheckableCommand
    {
        private EDelimeter type;
        private const string Comma = "Comma";
        private const string Tab = "Tab";
        public System.Action EmptyCheks;



        public DelimeterCommand(EDelimeter _type) : base()
        {
            type = _type;
            switch (type)
            {
                case EDelimeter.comma:
                    {
                        Text = Comma;
                        break;
                    }
                case EDelimeter.tab:
                    {
                        Text = Tab;
                        break;
                    }
            }
            Checked = _dtcfg.CsvColumnDelimeneter == (int)_type;
        }

        public override void Execute(object argument) 
        {
            // Must be set by the owner before Execute; a null callback throws here.
            EmptyCheks();
            Checked = !Checked;

           _dtcfg.CsvColumnDelimeneter = (int)type;
            _dtcfg.Save();
            
        }

        private static DataStore.AssemblySettings _dtcfg = DataStore.AssemblySettings.Default;
    }
}
