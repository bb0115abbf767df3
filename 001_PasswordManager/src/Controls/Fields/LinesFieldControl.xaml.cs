using System.Collections.Generic;
using System.Windows.Controls;

namespace PasswordManager.Controls.Fields
{
    /// <summary>
    /// Edits a TEXT field whose template field lists Options: one of them is chosen.
    /// </summary>
    public partial class LinesFieldControl : UserControl
    {
        public LinesFieldControl()
        {
            InitializeComponent();
        }

        public void SetOptions(List<string> options)
        {
            OptionsComboBox.ItemsSource = options;
        }
    }
}
