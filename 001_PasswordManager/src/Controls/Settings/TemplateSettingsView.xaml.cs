/*
 * Lists templates through a CategoryTreeViewModel and lets the user add, save and delete them.
 * Adding and loading refresh the view model from storage. Saving writes the selected template,
 * then each of its sections, then each field in those sections. All three delete paths share one
 * confirmation method.
 */
using PasswordManager.Controls.Settings.ViewModels;
using PasswordManager.Data.Managers.Templates;
using PasswordManager.Data.Repositories;
using PasswordManager.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace PasswordManager.Controls.Settings {
    public partial class TemplateSettingsView : UserControl {
        /// <summary>
        /// Also serves as the control's DataContext, which the constructor sets.
        /// </summary>
        public CategoryTreeViewModel ViewModel { get; set; } = new CategoryTreeViewModel();
        public TemplateSettingsView() {
            InitializeComponent();
            this.DataContext = ViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {

        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            this.ViewModel.LoadCategories();
        }

        private void AddButton_Click(object sender, RoutedEventArgs e) {
            TemplateManager.AddTemplate("New template");
            // Reloads so the new template shows up in the list.
            this.ViewModel.LoadCategories();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e) {
            var template = this.TemplateList.SelectedItem as Vault;
            // Only the selected template is saved; with nothing selected nothing is written.
            if (template == null) return;

            TemplateRepository.UpdateTemplate(template);
            foreach (var section in template.Sections) {
                TemplateSectionRepository.UpdateSection(section);
                foreach (var field in section.Fields) {
                    TemplateFieldRepository.Update(field);
                }
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e) {
            ConfirmDeleteTemplate(TemplateList.SelectedItem as Vault);
        }

        /// <summary>
        /// Shared by the delete button, the Delete key and the context menu item; a null item
        /// returns without a prompt.
        /// </summary>
        public void ConfirmDeleteTemplate(Vault item) {
            if (item == null) return;

            var cmd = PasswordManager.Properties.Resources.QuestionDeleteTemplate.Replace("{{TEMPLATE_NAME}}", item.Name);
            if (MessageBoxResult.Yes == MessageBox.Show(cmd, PasswordManager.Properties.Resources.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question)) {
                TemplateManager.DeleteTemplate(item);
                // Removes the item from the view model instead of reloading all categories.
                ViewModel.Categories.Remove(item);
            }
        }

        private void TemplateList_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Delete) {
                ConfirmDeleteTemplate(TemplateList.SelectedItem as Vault);
            }
        }

        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e) {
            // The menu item's Tag holds the template, so this can delete a template other than the
            // selected one.
            ConfirmDeleteTemplate((sender as MenuItem).Tag as Vault);
        }
    }
}
