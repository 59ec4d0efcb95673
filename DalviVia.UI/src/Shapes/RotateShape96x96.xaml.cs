/*
 * Code-behind for a 96x96 user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace DalviVia.UI.Shapes
{
    public partial class RotateShape96x96 : UserControl
    {
        public RotateShape96x96()
        {
            InitializeComponent();
        }
    }
}
