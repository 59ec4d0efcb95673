using System.Windows;

namespace DalviVia.UI
{
    /// <summary>
    /// Wait window class centrally places wait window in a program
    /// on startup
    /// </summary>
    public partial class WaitWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitWindow" /> class.
        /// </summary>
        public WaitWindow()
        {
            // Must run before Waiter sets WaiterText.Text on a new window.
            InitializeComponent();
        }
    }
}
