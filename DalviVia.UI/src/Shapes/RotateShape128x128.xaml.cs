using System.Windows.Controls;

namespace DalviVia.UI.Shapes
{
    /// <summary>
    /// 128x128 rotaing shape UI element
    /// </summary>
    public partial class RotateShape128x128 : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RotateShape128x128"/> class.
        /// </summary>
        public RotateShape128x128()
        {
            // The Path's Loaded trigger in XAML starts the endless rotation.
            InitializeComponent();
        }
    }
}
