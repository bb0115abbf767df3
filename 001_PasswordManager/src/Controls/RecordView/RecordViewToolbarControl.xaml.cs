/*
 * Toolbar that turns each of its six button clicks into a plain public event, so a host such as
 * RecordViewControl decides what favorites, edit, duplicate, delete, open-in-new-window and
 * show-history do. The toolbar itself holds no state and touches no record.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.RecordView
{
    /// <summary>
    /// Interaction logic for RecordViewToolbarControl.xaml
    /// </summary>
    public partial class RecordViewToolbarControl : UserControl
    {
        

        /// <summary>
        /// Every event is raised with the toolbar as sender and null EventArgs, so handlers must
        /// not read the argument. A click with no handler attached does nothing.
        /// </summary>
        public event EventHandler onFavoritesClicked;
        public event EventHandler onEditClicked;
        public event EventHandler onDuplicateClicked;
        public event EventHandler onDeleteClicked;
        public event EventHandler onOpenInNewWindowClicked;
        public event EventHandler onShowHistoryClicked;


        public RecordViewToolbarControl()
        {
            InitializeComponent();
        }

       

        private void FavoritesButton_Clicked(object sender, RoutedEventArgs e)
        {
            onFavoritesClicked?.Invoke(this, null);
        }
        private void OpenInNewWindowButton_Clicked(object sender, RoutedEventArgs e)
        {
            onOpenInNewWindowClicked?.Invoke(this, null);
        }
        private void EditButton_Clicked(object sender, RoutedEventArgs e)
        {
            onEditClicked?.Invoke(this, null);
        }
        private void DuplicateButton_Clicked(object sender, RoutedEventArgs e)
        {
            onDuplicateClicked?.Invoke(this, null);
        }
        private void DeleteButton_Clicked(object sender, RoutedEventArgs e)
        {
            onDeleteClicked?.Invoke(this, null);
        }
        private void showHistory_Clicked(object sender, RoutedEventArgs e)
        {
            onShowHistoryClicked?.Invoke(this, null);
        }
    }
}
