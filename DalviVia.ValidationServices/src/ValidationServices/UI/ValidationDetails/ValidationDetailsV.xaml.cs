/*
 * Code-behind for a window that shows validation groups in a tree and the selected test in a
 * content host. The window's size is read from assembly settings when it is created, then written
 * back and saved when it closes, so the last size carries over to the next opening. Tree handlers
 * make a single click toggle a group's expansion, swallow double clicks, and expand and select the
 * first group once the tree loads.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalviVia.MainWindow.Controls.ValidationDetails;

#endregion

namespace DalviVia.ValidationServices.UI.ValidationDetails
{
    public partial class ValidationDetailsV : Window
    {
        static readonly ValidationServicesAssemblySettings _cfg = ValidationServicesAssemblySettings.Default;

        public ValidationDetailsV()
        {
            InitializeComponent();
            Height = _cfg.ValidationDetailsHeight;
            Width = _cfg.ValidationDetailsWidth;
            Topmost = _cfg.TopmostValidationDetailsV;
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove needs the left button to be down, which this handler's event ensures, and
            // lets the window be dragged by the border.
            DragMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The casts truncate fractional sizes, e.g. a height of 612.8 is saved as 612.
            _cfg.ValidationDetailsHeight = (int)this.Height;
            _cfg.ValidationDetailsWidth = (int)this.Width;
            _cfg.Save(true);
        }
        
        private void TrwTests_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A group holding a single test shows that test, and a group with a list shows its
            // first test, or nothing if the list is empty. Any other selection is shown as it is.
            var group = e.NewValue as ValidationGroupsModel;
            if (group?.Test != null)
                this.SelectedItemHelper.Content = group.Test;
            else if (group?.Tests != null)
                this.SelectedItemHelper.Content = group.Tests.FirstOrDefault();
            else this.SelectedItemHelper.Content = e.NewValue;
        }

        private void TrwTests_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvSelectedItemHeader = (TreeViewItem) TrwTests.ItemContainerGenerator.
                ContainerFromItem(TrwTests.SelectedItem);
            if (tvSelectedItemHeader == null)
                return;
            ValidationGroupsModel selItem = (ValidationGroupsModel) TrwTests.SelectedItem;

            if (e.Handled == true)
                return;

            // The view's and the model's expansion flags are flipped together so they stay in
            // step.
            tvSelectedItemHeader.IsExpanded = !tvSelectedItemHeader.IsExpanded;
            selItem.IsExpand = !selItem.IsExpand;

            // Marking the event handled keeps later handlers on the route from toggling the same
            // click again.
            e.Handled = true;
        }

        private void TrwTests_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are stopped before the tree handles them, so expansion changes only
            // through the toggle on button up.
            if (e.ClickCount > 1)
                e.Handled = true;
        }

        private void TrwTests_OnLoaded(object sender, RoutedEventArgs e)
        {
            ValidationGroupsModel group = TrwTests.Items.Count > 0 ? (ValidationGroupsModel)TrwTests.Items[0] : null;
            if (group == null)
                return;
            // The container is null if it has not been generated yet, and then nothing is expanded
            // or selected.
            TreeViewItem tvItemHeader = (TreeViewItem)this.TrwTests.ItemContainerGenerator.
                 ContainerFromItem(group);
            if (tvItemHeader != null)
            {
                tvItemHeader.IsExpanded = true;
                group.IsExpand = true;
                tvItemHeader.IsSelected = true;
                tvItemHeader.Focus();
            }
        }
    }
}
