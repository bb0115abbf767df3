using System.Windows;
using System.Windows.Controls;
using RSSReader.Data;

namespace RSSReader.Controls
{
    /// <summary>
    /// The news of the selected feed or folder (MainViewModel.currentList) with the title filter
    /// and the read-state filter.
    /// </summary>
    public partial class NewsList : UserControl
    {
        public NewsList()
        {
            InitializeComponent();
        }

        private void filter_Checked(object sender, RoutedEventArgs e)
        {
            MainViewModel.Instance.filterState = (sender as RadioButton).Tag as string;
        }
    }
}
