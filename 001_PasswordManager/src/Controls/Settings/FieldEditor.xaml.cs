/*
 * Lets the user pick a type for one edited field and ask for that field's deletion. The
 * constructor fills a fixed list of type items and binds it to the combo box. When the data
 * context becomes a FieldEditData, the item whose Key equals its ContentType is selected, and
 * later selection changes write the chosen Key back to ContentType. Deletion only asks for
 * confirmation and raises FieldDeleted with the field's id, so the listener does the actual
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace PasswordManager.Controls.Settings {
    public partial class FieldEditor : UserControl {
        /// <summary>
        /// Items source for the type combo box; the order of the Add calls in the constructor is
        /// the order shown to the user.
        /// </summary>
        public List<FieldTypeItem> FieldTypes { get; set; } = new List<FieldTypeItem>();
        /// <summary>
        /// Carries the FieldId rather than the field object, and is raised only after the user
        /// answers Yes.
        /// </summary>
        public event EventHandler<Guid> FieldDeleted;

        public FieldEditor() {
            InitializeComponent();

            // Only the label is localized. The key is what gets written to the field's ContentType.
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Text, Key = "TEXT" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_URL, Key = "URL" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Email, Key = "EMAIL" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Address, Key = "ADDRESS" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Date, Key = "DATE" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_MonthYear, Key = "MONTH_YEAR" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Password, Key = "PASSWORD" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_BinaryFile, Key = "BINARY_FILE" }); 
            FieldTypes.Add(new FieldTypeItem() { Label = PasswordManager.Properties.Resources.Title_Phone, Key = "PHONE" }); 
            // Assigned after the list is filled, because a plain List<T> raises no change
            // notifications and later additions would not reach the combo box.
            this.TypeComboBox.ItemsSource = FieldTypes;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Any other kind of data context leaves the current selection as it is.
            var field = this.DataContext as PasswordManager.Data.FieldEditData;
            if (field == null) return;

            // A ContentType with no matching key leaves the combo empty. Setting SelectedItem raises
            // SelectionChanged, which writes the same key back to ContentType.
            this.TypeComboBox.SelectedItem = this.FieldTypes.FirstOrDefault(x => x.Key == field.ContentType);
        }

        /// <summary>
        /// The chosen type is stored in the field's ContentType, not in its Name.
        /// </summary>
        private void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            var field = this.DataContext as PasswordManager.Data.FieldEditData;
            if (field == null) return;

            // SelectedItem is null when DataContextChanged found no matching key, and this return
            // keeps ContentType from being cleared in that case.
            var item = this.TypeComboBox.SelectedItem as FieldTypeItem;
            if (item == null) return;

            field.ContentType = item.Key;
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            var field = this.DataContext as PasswordManager.Data.FieldEditData;
            if (field == null) return;

            // Fills the field's name into the localized question's placeholder; a null Name just
            // removes the placeholder.
            var cmd = PasswordManager.Properties.Resources.QuestionDeleteField.Replace("{{FIELD_NAME}}", field.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(cmd, PasswordManager.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question)) {
                this.FieldDeleted?.Invoke(this, field.FieldId);
            }
        }

        /// <summary>
        /// Pairs the localized Label shown in the combo box with the fixed Key stored on the field.
        /// </summary>
        public class FieldTypeItem {
            public string Label { get; set; }

            public string Key { get; set; }
        }
    }
}
