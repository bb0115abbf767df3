/*
 * Shows a per-field menu whose items are told apart by Tag and turned into CopyRequested or
 * ShowLargeRequested events, each carrying the credential bound as DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.Fields
{
    /// <summary>
    /// Interaction logic for FieldMenuControl.xaml
    /// </summary>
    public partial class FieldMenuControl : UserControl
    {
        public event EventHandler<Data.Credential> CopyRequested;
        public event EventHandler<Data.Credential> ShowLargeRequested;

        public FieldMenuControl()
        {
            this.InitializeComponent();
        }

        

        /// <summary>
        /// Opens the button's context menu on a normal click, not only on right click.
        /// </summary>
        private void BtnFieldMenu_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void FieldMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string tag = (sender as MenuItem).Tag.ToString();
            
            // Tags other than COPY and SHOW_LARGE raise nothing; the credential passed is null
            // when DataContext is not a Credential.
            switch(tag)
            {
                case "COPY":
                    CopyRequested?.Invoke(this, this.DataContext as Data.Credential);
                    break;

                case "SHOW_LARGE":
                    ShowLargeRequested?.Invoke(this, this.DataContext as Data.Credential);
                    break;
            }
        }
    }
}
