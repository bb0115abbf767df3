/*
 * Holds the state for building a new record from a template. LoadVaults fills Vaults from the
 * template repository. Choosing a SelectedVault loads that vault's sections and fields, applies
 * the vault to NewRecord and places the record under CurrentNode. It then splits the record's
 * categories into the "_DEFAULT_" one, kept in SelectedCategory, and the rest, listed in
 * SortedCategories by Position. AllRequiredFilled tracks whether every required credential has a
 * value, and SaveRecord writes NewRecord through the record and field managers only when it does.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PasswordManager.Data;
using PasswordManager.Data.Managers.Field;
using PasswordManager.Data.Managers.Records;
using PasswordManager.Data.Repositories;
using RenneVan;

namespace PasswordManager.Windows.ViewModels
{
    public class MainViewModel: BindableBase
    {
        private Vault selectedVault;
        private bool allRequiredFilled;
        public Vault SelectedVault 
        { 
            get { return selectedVault; }
            set
            {
                setProperty(ref selectedVault, value, nameof(SelectedVault));

                // Runs after every set, including setting the same vault again, and expects a
                // non-null vault because LoadSections clears that vault's Sections.
                UpdateSelectedVault();

            }

        }

        /// <summary>
        /// Must be set before a vault is chosen. UpdateSelectedVault copies it into
        /// NewRecord.Folder at that moment, and SaveRecord adds the saved record under its value at
        /// save time.
        /// </summary>
        public FolderNode CurrentNode
        {
            get;set;
        }
        public Document NewRecord
        {
            get { return newRecord; }
            set
            {
                setProperty(ref newRecord, value, nameof(NewRecord));
            }
        }

        public Category SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                setProperty(ref selectedCategory, value, nameof(SelectedCategory));
            }
        }

        public bool AllRequiredFilled
        {
            get { return allRequiredFilled; }
            set
            {
                setProperty(ref allRequiredFilled, value, nameof(AllRequiredFilled));
            }
        }


        private void UpdateSelectedVault()
        {
            // The vault's sections and fields are loaded before ApplyTemplate receives the vault.
            LoadSections(SelectedVault);
            NewRecord
                .ApplyTemplate(SelectedVault);
            NewRecord.Folder = CurrentNode;

            ValidateRequiredFields();

            // SelectedCategory becomes null when no category is named "_DEFAULT_". The "_DEFAULT_"
            // category never appears in SortedCategories.
            SortedCategories.Clear();
            SelectedCategory = NewRecord
                .Categories
                .FirstOrDefault(x => x.Name == "_DEFAULT_");

            foreach (Category category in NewRecord
                .Categories
                .Where(x=>x.Name != "_DEFAULT_")
                .OrderBy(x=> x.Position))
            {
                SortedCategories.Add(category);
            }
        }


        /// <summary>
        /// Sets AllRequiredFilled to false when any category has a required credential whose Value
        /// is null or empty, and to true otherwise, including when there are no categories. Editing
        /// a credential does not update the flag until this method runs again.
        /// </summary>
        public void ValidateRequiredFields()
        {
            bool result = true;
            foreach(Category category in NewRecord
                .Categories)
            {
                int t = category.Credentials
                    .Where(x => x.IsRequired && string.IsNullOrEmpty(x.Value))
                    .Count();

                if (t > 0)
                {
                    result = false;
                }
            }
            AllRequiredFilled = result;
        }
        /// <summary>
        /// Rebuilds the vault's sections from the repository on each call and clears the old ones
        /// first, so repeated selections do not add duplicates. It also sets each section's Vault
        /// and each field's Section back-reference.
        /// </summary>
        private void LoadSections(Vault selected)
        {
            selected.Sections.Clear();
            foreach (Section section in TemplateSectionRepository.GetAllSections(selected))
            {
                selected.Sections.Add(section);
                section.Vault = selected;

                foreach (FieldEditData field in TemplateFieldRepository.GetAllByParent(section))
                {
                    section.Fields.Add(field);
                    field.Section = section;
                }
            }
        }

        /// <summary>
        /// Clears Vaults before refilling it, so a repeated call does not duplicate templates.
        /// </summary>
        public void LoadVaults()
        {
            Vaults.Clear();
            foreach (Vault vault in TemplateRepository.GetAllTemplates())
            {
                Vaults.Add(vault);
            }
        }
        /// <summary>
        /// Writes the record built from the template into CurrentNode, with its sections and
        /// fields; null while a required field is empty.
        /// </summary>
        public Document SaveRecord()
        {
            // Validation runs first so the check below uses the current values and not the last
            // stored result.
            ValidateRequiredFields();
            if (SelectedVault == null || !AllRequiredFilled)
            {
                return null;
            }
            Document record = RecordManager.AddRecord(CurrentNode, NewRecord.Name);
            // Categories are saved in Position order, the "_DEFAULT_" one included. Fields keep
            // the order of their category's Credentials.
            foreach (Category category in NewRecord.Categories.OrderBy(x => x.Position))
            {
                Category section = RecordManager.AddSection(record, category.Name);
                foreach (Credential field in category.Credentials)
                {
                    // Attachment is set on the object AddField returns, because it is not among
                    // AddField's arguments.
                    FieldManager.AddField(section, field.Title, field.ContentType, field.Value, field.Notes, field.IsRequired, field.SourceId).Attachment = field.Attachment;
                }
            }
            return record;
        }

        public ObservableCollection<Vault> Vaults { get; set; } = new ObservableCollection<Vault>();
        /// <summary>
        /// These start as empty objects, so NewRecord and SelectedCategory are non-null before any
        /// vault is chosen.
        /// </summary>
        private Document newRecord = new Document();
        private Category selectedCategory = new Category();

        public ObservableCollection<Category> SortedCategories { get; set; } 
            = new ObservableCollection<Category>();

 
    }
}
