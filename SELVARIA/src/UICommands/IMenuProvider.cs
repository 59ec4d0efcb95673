using System.Collections.Generic;

namespace SELVARIA.UICommands
{
    /// <summary>
    /// Implementators of this interface will be added as
    /// menu items to main menu.
    /// </summary>
    public interface IMenuProvider
    {
        /// <summary>
        /// Gets the menu commands for the main menu.
        /// </summary>
        /// <returns></returns>
        IEnumerable<UICommand> GetMenuCommands();
    }
}
