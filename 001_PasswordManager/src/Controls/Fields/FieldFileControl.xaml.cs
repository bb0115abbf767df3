/*
 * Gives a file field a menu whose SAVE_FILE item raises onSaveFile with the DataContext cast to
 * Credential; the handler of that event does the actual saving.
 */
using PasswordManager.Data;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.Fields
{
    public partial class FieldFileControl : UserControl
    {
        public event EventHandler<Credential>
            CopyRequested;

        public event EventHandler<Credential> onSaveFile;

        public event EventHandler<Credential>
            ShowLargeRequested;

        public FieldFileControl()
        {
            InitializeComponent();
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // ToString is called on Tag, so each menu item needs a Tag. Any tag other than
            // SAVE_FILE does nothing.
            string tag = (sender as MenuItem).Tag.ToString();
            if ("SAVE_FILE" == tag)
            {
                this.onSaveFile?.Invoke(this, this.DataContext as Credential);
            }
        }
    }
}
