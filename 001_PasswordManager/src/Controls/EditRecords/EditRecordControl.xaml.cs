/*
 * Hosts the record editor. Its button handlers fill the record's first password credential from a
 * generator dialog, and raise Confirmed when the user confirms, leaving the subscriber to act on
 * the edit.
 */
using System;
using System.Linq;
using PasswordManager.Windows;
using PasswordManager.Windows.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.EditRecords
{
    /// <summary>
    /// Interaction logic for EditRecordControl.xaml
    /// </summary>
    public partial class EditRecordControl : UserControl
    {
        public event EventHandler Confirmed;


        public EditRecordControl()
        {
            this.InitializeComponent();

        
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {   
            
        }

        /// <summary>
        /// Puts a generated password into the record's password field.
        /// </summary>
        private void Btn_GenerateValue_Click(object sender, RoutedEventArgs e)
        {
            // Flattens every category's credentials and takes the first whose ContentType is
            // "PASSWORD"; the result is null when DataContext is not a VaultViewModel or when
            // nothing matches.
            var field = (DataContext as VaultViewModel)?.Record.Categories.SelectMany(x => x.Credentials).FirstOrDefault(x => x.ContentType == "PASSWORD");
            PasswordGeneratorWindow window = new PasswordGeneratorWindow() { Owner = Window.GetWindow(this) };
            // The dialog opens only when a target field exists. ShowDialog returns bool?, so "==
            // true" treats a cancel (false or null) as no change.
            if (field != null && window.ShowDialog() == true)
            {
                field.Value = window.Settings.Password;
            }
        }

        private void BtnConfirm_Click(object sender, RoutedEventArgs e)
        {
            Confirmed?.Invoke(this, null);
        }

        private void PasswordField_GeneratePasswordClicked(object sender, Guid e)
        {
            
        }

        private void PasswordField_GeneratePasswordClicked_1(object sender, EventArgs e)
        {
        }
    }
}
