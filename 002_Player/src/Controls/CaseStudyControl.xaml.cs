using System.Windows;
using System.Windows.Controls;

namespace Player.Controls
{
    /// <summary>
    /// The case study of the current question and of its exam, one tab each.
    /// </summary>
    public partial class CaseStudyControl : UserControl
    {
        public CaseStudyControl()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }
    }
}
