/*
 * Code-behind for a panel that hides itself when its close button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
namespace Player.Controls
{
    public partial class ExhibitControl : UserControl
    {
        public ExhibitControl()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed, so the panel keeps its layout space.
            this.Visibility = Visibility.Hidden;
        }
    }
}
