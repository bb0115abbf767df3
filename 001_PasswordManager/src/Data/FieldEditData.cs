using RenneVan;
using System;

namespace PasswordManager.Data
{
    /// <summary>
    /// A template field: ContentType is its type key (TEXT, PASSWORD, BINARY_FILE, ...), Options
    /// the comma-separated choices.
    /// </summary>
    public class FieldEditData : BindableBase
    {
        public Guid FieldId { get; set; } = Guid.Empty;

        private string name = "";
        public string Name
        {
            get { return name; }
            set { setProperty(ref name, value, nameof(Name)); }
        }

        private string contentType = "TEXT";
        public string ContentType
        {
            get { return contentType; }
            set { setProperty(ref contentType, value, nameof(ContentType)); }
        }

        private string options = "";
        public string Options
        {
            get { return options; }
            set { setProperty(ref options, value, nameof(Options)); }
        }

        private string note = "";
        public string Note
        {
            get { return note; }
            set { setProperty(ref note, value, nameof(Note)); }
        }

        private bool isRequired;
        public bool IsRequired
        {
            get { return isRequired; }
            set { setProperty(ref isRequired, value, nameof(IsRequired)); }
        }

        /// <summary>
        /// The section the field belongs to.
        /// </summary>
        public Section Section { get; set; }

        /// <summary>
        /// Guid.Empty when the field is not attached to a section.
        /// </summary>
        public Guid SectionId
        {
            get
            {
                if (Section != null) { return Section.Id; }
                return Guid.Empty;
            }
        }
    }
}
