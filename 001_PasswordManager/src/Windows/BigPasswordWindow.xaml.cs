/*
 * Shows a string as numbered characters: each data context change clears the shared collection and
 * refills it with one entry per character, which the list displays, and Escape closes the window.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace PasswordManager.Windows
{
    /// <summary>
    /// Interaction logic for BigPasswordWindow.xaml
    /// </summary>
    public partial class BigPasswordWindow : Window
    {


        public ObservableCollection<DataCharIndex> textParts { get; set; } = new ObservableCollection<DataCharIndex>();



        public BigPasswordWindow()
        {
            InitializeComponent();

            // Binding once is enough, since the observable collection pushes later clears and
            // additions to the list.
            listParts.ItemsSource = textParts;


        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.textParts.Clear();
            string value = e.NewValue.ToString();

            for (int i = 0; i < value.Length; i++)
            {
                // Positions count from one, so "ab" gives a at 1 and b at 2.
                this.textParts.Add(new DataCharIndex()
                {
                    charValue = value[i].ToString(),
                    indexValue = (i + 1)
                });
            }
        }

        private void closeClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Null event args are passed because the close handler never reads them.
                this.closeClicked(this, null);
            }
        }

        public class DataCharIndex
        {
            public string charValue { get; set; } = "";

            public int indexValue { get; set; }
        }
    }
}
