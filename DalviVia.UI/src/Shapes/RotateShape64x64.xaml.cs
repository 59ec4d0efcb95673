/*
 * Code-behind for a 64x64 user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace DalviVia.UI.Shapes
{
    public partial class RotateShape64x64 : UserControl
    {
        public RotateShape64x64()
        {
            InitializeComponent();
        }
    }
}
