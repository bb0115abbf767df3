/*
 * Displays a Document and routes its toolbar's actions. When the DataContext is not a Document,
 * the inner control is collapsed. Delete asks for confirmation, then marks the record deleted,
 * removes it from its folder and reapplies the main filter. Edit goes through MainViewModel and
 * raises RecordEdited only when that call returns true. History opens a separate window for the
 * record.
 */
using PasswordManager.Data;
using PasswordManager.Data.Managers.Records;
using PasswordManager.Windows;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.RecordView
{
    /// <summary>
    /// Interaction logic for RecordViewControl.xaml
    /// </summary>
    public partial class RecordViewControl : UserControl
    {
        public RecordViewControl()
        {
            InitializeComponent();
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Document record = DataContext as Document;
            control.Visibility = record == null ? Visibility.Collapsed : Visibility.Visible;
        }


        public event EventHandler RecordEdited;




        private void RecordViewToolbarControl_onDeleteClicked(object sender, EventArgs e)
        {
            Document record = DataContext as Document;
            if (record == null) return;

            // The {{ITEM_NAME}} placeholder in the resource text is replaced with the record's
            // name.
            string question = Properties.Resources.QuestionDeleteItem.Replace("{{ITEM_NAME}}", record.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(question, Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                // After a Yes answer, the record is marked through RecordManager, then dropped
                // from its folder's in-memory Documents, and the filter is reapplied so the
                // visible list reflects the removal. A No answer changes nothing.
                RecordManager.MarkDeleted(record);
                record.Folder.Documents.Remove(record);
                MainViewModel.GetInstance().ApplyFilter();
            }
        }

        private void RecordViewToolbarControl_onDuplicateClicked(object sender, EventArgs e)
        {
            
        }

        private void RecordViewToolbarControl_onEditClicked(object sender, EventArgs e)
        {
            // The context is passed as-is, so a non-Document context reaches actionEditRecord as
            // null.
            if(MainViewModel.GetInstance().actionEditRecord(DataContext as Document))
            {
                RecordEdited?.Invoke(this, null);
            }


        }

        private void RecordViewToolbarControl_onOpenInNewWindowClicked(object sender, EventArgs e)
        {

        }

        private void RecordViewToolbarControl_onFavoritesClicked(object sender, EventArgs e)
        {

        }

        private void RecordViewToolbarControl_onShowHistoryClicked(object sender, EventArgs e)
        {
            // Owner ties the window to the main window. Show, not ShowDialog, keeps it modeless,
            // so several history windows can be open at once.
            HistoryWindow window = new HistoryWindow()
            {
                Owner = Application.Current.MainWindow,
                Model =
                {
                    Record = DataContext as Document
                }
            };
            window.Show();


        }
    }
}
