/*
 * Vault and Section describe a record template: a named set of ordered sections, each listing
 * FieldEditData definitions. Document.ApplyTemplate turns each Section into a Category and each
 * field into an empty Credential.
 */
using RenneVan;
using System;
using System.Collections.ObjectModel;

namespace PasswordManager.Data
{
    public class Vault : BindableBase
    {
        public Guid Id { get; set; }

        string name = "";
        public string Name
        {
            get { return name; }
            set { setProperty(ref name, value, nameof(Name)); }
        }

        public ObservableCollection<Section> Sections { get; set; } = new ObservableCollection<Section>();
    }

    public class Section : BindableBase
    {
        public Guid Id { get; set; }

        public Vault Vault { get; set; }

        /// <summary>
        /// Derived from the Vault back-reference; Guid.Empty until Vault is set.
        /// </summary>
        public Guid VaultId
        {
            get
            {
                if (Vault != null) { return Vault.Id; }
                return Guid.Empty;
            }
        }

        private string name = "";

        public string Name
        {
            get { return name; }
            set { setProperty(ref name, value, nameof(Name)); }
        }

        private int position;

        /// <summary>
        /// Copied to Category.Position when a template is applied.
        /// </summary>
        public int Position
        {
            get { return position; }
            set { setProperty(ref position, value, nameof(Position)); }
        }

        public ObservableCollection<FieldEditData> Fields { get; set; } = new ObservableCollection<FieldEditData>();
    }
}
