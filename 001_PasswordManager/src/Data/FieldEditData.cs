using RenneVan;
using System;

namespace PasswordManager.Data
{
    /// <summary>
    /// A template field: Title is its type key (TEXT, PASSWORD, BINARY_FILE, ...), Hint the
    /// comma-separated options, IsBinaryFile whether it is required.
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

        private string title = "TEXT";
        public string Title
        {
            get { return title; }
            set { setProperty(ref title, value, nameof(Title)); }
        }

        private string hint = "";
        public string Hint
        {
            get { return hint; }
            set { setProperty(ref hint, value, nameof(Hint)); }
        }

        private string note = "";
        public string Note
        {
            get { return note; }
            set { setProperty(ref note, value, nameof(Note)); }
        }

        private bool isBinaryFile;
        public bool IsBinaryFile
        {
            get { return isBinaryFile; }
            set { setProperty(ref isBinaryFile, value, nameof(IsBinaryFile)); }
        }

        /// <summary>
        /// The section the field belongs to.
        /// </summary>
        public Section FieldType { get; set; }

        /// <summary>
        /// Guid.Empty when the field is not attached to a section.
        /// </summary>
        public Guid TypeId
        {
            get
            {
                if (FieldType != null) { return FieldType.Id; }
                return Guid.Empty;
            }
        }
    }
}
