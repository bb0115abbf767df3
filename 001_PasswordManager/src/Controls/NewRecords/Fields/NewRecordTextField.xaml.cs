using System;
using System.Windows.Controls;

namespace PasswordManager.Controls.NewRecords.Fields
{
    /// <summary>
    /// Interaction logic for NewRecordTextField.xaml
    /// </summary>
    public partial class NewRecordTextField : UserControl
    {
        public event EventHandler ValueChanged;

        public NewRecordTextField()
        {
            InitializeComponent();
        }

        private void ValueTextBox_TextChanged(
            object sender,
            TextChangedEventArgs e
        )
        {
            // Fires on every keystroke because the binding updates on PropertyChanged; the parent
            // reads the bound Value itself, so no event data is passed.
            this.ValueChanged?.Invoke(this, null);
        }
    }
}
