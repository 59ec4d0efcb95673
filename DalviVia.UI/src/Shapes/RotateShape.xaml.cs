using System.Windows.Controls;

namespace DalviVia.UI.Shapes
{
    /// <summary>
    /// Rotating shape UI element
    /// </summary>
    public partial class RotateShape : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RotateShape"/> class.
        /// </summary>
        public RotateShape()
        {
            // Rotation is started by the Path's Loaded trigger in XAML, not here.
            InitializeComponent();
        }
    }
}
