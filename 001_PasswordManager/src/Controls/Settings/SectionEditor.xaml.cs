/*
 * Edits one template Section: it adds fields from a context menu, deletes fields that a nested
 * FieldEditor reports, and confirms section deletion. Field changes go straight to
 * TemplateManager, while section deletion only raises SectionDeleted for a parent to handle.
 */
using PasswordManager.Data.Managers.Templates;
using PasswordManager.Data;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace PasswordManager.Controls.Settings {
    public partial class SectionEditor : UserControl {
        public event EventHandler<Section> SectionDeleted;

        public SectionEditor() {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the button's own context menu, whose items carry a content type in their Tag.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e) {
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            var contentType = (sender as MenuItem).Tag.ToString();
            // New fields start with the placeholder name "field name", take their content type
            // from the menu item's Tag, and leave the remaining three strings empty.
            TemplateManager.AddField(this.DataContext as Section, "field name", contentType, "", "", "");
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            var section = this.DataContext as Section;
            if (section == null) return;

            var cmd = PasswordManager.Properties.Resources.QuestionDeleteSection.Replace("{{SECTION_NAME}}", section.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(cmd, PasswordManager.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question)) {
                this.SectionDeleted?.Invoke(this, section);
            }
        }

        /// <summary>
        /// The id is looked up only in this section's Fields, so an id from another section does
        /// nothing.
        /// </summary>
        private void FieldEditor_FieldDeleted(object sender, Guid fieldId) {
            var item = (DataContext as Section).Fields.FirstOrDefault(x => x.FieldId == fieldId);
            if (item == null) return;

            TemplateManager.DeleteField(item);
        }
    }
}
