using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DalviVia.MainWindow.Controls.ValidationDetails
{
    /// <summary>
    /// A node of the details window's test tree: a group of tests (Tests, shown through their
    /// first test) or one test (Test), with the nodes under it in Items.
    /// </summary>
    public class ValidationGroupsModel : INotifyPropertyChanged
    {
        private bool _isExpand;

        public ValidationGroupsModel()
        {
            Items = new ObservableCollection<ValidationGroupsModel>();
        }

        /// <summary>
        /// The node's caption.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The node's result (a ValidationResultCode value): for a group, Failed when any of its
        /// tests failed, else the first result other than Passed, else Passed.
        /// </summary>
        public int CodeResult { get; set; }

        /// <summary>
        /// The test of a test node; null for a group node.
        /// </summary>
        public ValidationTestModel Test { get; set; }

        /// <summary>
        /// The tests of a group node; null for a test node.
        /// </summary>
        public IEnumerable<ValidationTestModel> Tests { get; set; }

        /// <summary>
        /// The nodes under this one.
        /// </summary>
        public ObservableCollection<ValidationGroupsModel> Items { get; }

        /// <summary>
        /// Whether the node is shown expanded; the tree toggles it on a click.
        /// </summary>
        public bool IsExpand
        {
            get { return _isExpand; }
            set
            {
                if (_isExpand == value)
                {
                    return;
                }

                _isExpand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsExpand"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
