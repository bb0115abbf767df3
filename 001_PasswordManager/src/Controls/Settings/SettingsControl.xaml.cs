/*
 * Edits the sections of the Vault in the DataContext. On each context change, LoadSections splits
 * the vault's sections: the one named "_DEFAULT_" becomes DefaultSection, and the rest go into
 * Sections ordered by Position. RootGrid is bound to Model, so the markup reads these two
 * properties. Adding a section, deleting a section and deleting a default-section field all go
 * through TemplateManager. The first two then reload from the vault, because Sections is a
 * separate collection filled from the vault's list, not a live view of it.
 */
using PasswordManager.Data;
using PasswordManager.Data.Managers.Templates;
using RenneVan;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PasswordManager.Controls.Settings
{
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        public SettingsControl()
        {
            InitializeComponent();
            RootGrid.DataContext = Model;
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Model.LoadSections(DataContext as Vault);
        }

        // Shared
        //--------------------------------------------------------------------------------------

        // Class to hold the current data context
        public ViewModel Model { get; set; } = new ViewModel
        {
        };

        public class ViewModel : BindableBase
        {
            public ViewModel()
            {
            }

            public Section DefaultSection
            {
                get
                {
                    return defaultSection;
                }
                set
                {
                    this.setProperty(ref defaultSection, value, "DefaultSection");
                }
            }
            /// <summary>
            /// Starts as an empty Section so bindings have a value before any vault is loaded.
            /// </summary>
            private Section defaultSection = new Section
            {
            };

            public ObservableCollection<Section> Sections { get; set; } = new ObservableCollection<Section>();


            internal void LoadSections(Vault vault)
            {
                // The same collection instance is cleared and refilled, so bound views update
                // through its notifications and a reload never duplicates entries.
                this.Sections.Clear();

                if (vault != null)
                {
                    // If a vault has no "_DEFAULT_" section, DefaultSection becomes null, unlike
                    // the null-vault branch, which gets a new empty Section. Example: sections
                    // "_DEFAULT_", "B" at Position 2 and "A" at Position 1 give DefaultSection
                    // "_DEFAULT_" and Sections A then B.
                    DefaultSection = vault.Sections.FirstOrDefault(x => x.Name == "_DEFAULT_");
                    foreach (Section section in vault.Sections.Where(x => x.Name != "_DEFAULT_").OrderBy(x => x.Position))
                    {
                        this.Sections.Add(section);
                    }
                }
                else
                {
                    DefaultSection = new Section();
                }
            }
        }

        #region Events

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Vault vault = DataContext as Vault;
            if (vault == null) return;
            // A new section named "New Section" is added with position -1, then the list is
            // rebuilt so it appears.
            Data.Managers.Templates.TemplateManager.AddSection(DataContext as Vault, "New Section", -1);
            Model.LoadSections(DataContext as Vault);
        }

        private void TemplateControl_onDeleteClicked(object sender, Section section)
        {
            // Deletes the section reported by its editor and rebuilds the list from the current
            // vault.
            Data.Managers.Templates.TemplateManager.DeleteSection(section);
            Model.LoadSections(DataContext as Vault);
        }

        private void DefaultFieldEditor_FieldDeleted(object sender, System.Guid fieldId)
        {
            // The default section's fields are listed here, not in a SectionEditor, so their
            // delete is handled the way SectionEditor handles its own.
            var item = Model.DefaultSection.Fields.FirstOrDefault(x => x.FieldId == fieldId);
            // An id not found among the default section's Fields returns without calling
            // TemplateManager.
            if (item == null) return;

            TemplateManager.DeleteField(item);
        }

        #endregion
    }
}
