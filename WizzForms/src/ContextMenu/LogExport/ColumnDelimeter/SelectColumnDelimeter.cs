/*
 * Builds a two-item column delimiter submenu, comma and tab, and hands both items the same action
 * that unticks each of them.
 */
using DataStore.CsvImport;
using SELVARIA.UICommands;

namespace WizzForms.ContextMenu.LogExport.ColumnDelimeter
{
    /// <summary>
    /// The column delimiter submenu (comma, tab); a choice unticks the others first.
    /// </summary>
    internal class SelectColumnDelimeter : UICommand
    {
        public SelectColumnDelimeter() : base()
        {
            _text = "Column delimiter";
            var comma = new DelimeterCommand(EDelimeter.comma);
            var tab = new DelimeterCommand(EDelimeter.tab);
            // Shared by both items, so whichever item runs it clears the tick on itself and on its
            // sibling.
            System.Action clear = () =>
            {
                comma.Checked = false;
                tab.Checked = false;
            };
            comma.EmptyCheks = clear;
            tab.EmptyCheks = clear;
            Items.Add(comma);
            Items.Add(tab);
        }
    }
}
