/*
 * Shows a record editor bound to a new VaultViewModel as a modal dialog: the editor's Completed
 * event closes it as accepted, and Escape closes it as cancelled.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace PasswordManager.Windows
{
    public partial class RecordEditWindow : Window
    {
        public ViewModels.VaultViewModel ViewModel { get; set; } = new ViewModels.VaultViewModel();

        public RecordEditWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }

        private void Editor_Completed(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }
    }
}
