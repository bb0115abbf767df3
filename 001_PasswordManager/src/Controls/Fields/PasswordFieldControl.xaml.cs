using System.Windows;
using System.Windows.Controls;
using PasswordManager.Controls.NewRecords.Fields;
using PasswordManager.Windows;

namespace PasswordManager.Controls.Fields
{
    /// <summary>
    /// Edits a PASSWORD field; Generate fills it from PasswordGeneratorWindow.
    /// </summary>
    public partial class PasswordFieldControl : UserControl
    {
        public PasswordFieldControl()
        {
            InitializeComponent();
        }

        private void GeneratePasswordClicked(object sender, RoutedEventArgs e)
        {
            var field = (DataContext as NewRecordFieldView.ViewModel)?.CurrentField;
            // Owner keeps the generator over the window that holds this control.
            PasswordGeneratorWindow window = new PasswordGeneratorWindow() { Owner = Window.GetWindow(this) };
            // Without a field the generator isn't shown; cancelling it leaves the value unchanged.
            if (field != null && window.ShowDialog() == true)
            {
                field.Value = window.Settings.Password;
            }
        }
    }
}
