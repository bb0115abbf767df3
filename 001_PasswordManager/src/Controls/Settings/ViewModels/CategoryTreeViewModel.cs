/*
 * Builds the category tree from stored templates. LoadCategories clears Categories and adds each
 * template Vault. For each vault it attaches that vault's sections, and for each section its
 * fields, setting parent references as it goes. SelectedCategory holds the chosen vault and
 * notifies bindings when it changes.
 */
using PasswordManager.Data;
using PasswordManager.Data.Repositories;

namespace PasswordManager.Controls.Settings.ViewModels
{
    using RenneVan;
    using System.Collections.ObjectModel;





    public class CategoryTreeViewModel : BindableBase
    {
        private Vault selectedCategory = null;
        public Vault SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                this.setProperty(ref selectedCategory, value, "SelectedCategory");
            }
        }


        internal void LoadCategories()
        {
            Categories.Clear();
            foreach (Vault vault in TemplateRepository.GetAllTemplates()) 
            {
                Categories.Add(vault);
                foreach (Section section in TemplateSectionRepository.GetAllSections(vault)) 
                {
                    // Each section is added to its vault and given a Vault back-reference, so code
                    // can walk the tree up or down. Fields below get the same pairing with
                    // Section.
                    vault.Sections.Add(section);
                    section.Vault = vault;
                    foreach (FieldEditData field in TemplateFieldRepository.GetAllByParent(section))
                    {
                        section.Fields.Add(field);
                        field.Section = section;
                    }
                }
            }
        }


        public ObservableCollection<Vault> Categories { get; set; } = new ObservableCollection<Vault>();


    }
}
