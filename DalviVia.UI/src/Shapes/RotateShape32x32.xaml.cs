/*
 * Code-behind for a 32x32 user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace DalviVia.UI.Shapes
{
    public partial class RotateShape32x32 : UserControl
    {
        public RotateShape32x32()
        {
            InitializeComponent();
        }
    }
}
