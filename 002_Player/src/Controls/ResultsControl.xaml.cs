using System.Windows;
using System.Windows.Controls;

namespace Player.Controls
{
    /// <summary>
    /// The graded test (TestViewModel.dataResults) and, on request, each question's result.
    /// </summary>
    public partial class ResultsControl : UserControl
    {
        public ResultsControl()
        {
            InitializeComponent();
        }

        private void AllQuestions_Click(object sender, RoutedEventArgs e)
        {
            DetailView.Visibility = DetailView.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
