/*
 * Holds the persisted application settings and the in-memory model of the password store: a tree
 * of FolderNode objects holding Documents, which hold Categories, which hold Credentials. LoadTree
 * or LoadSubtree build the tree top-down from the repositories and set back-references such as
 * Document.Folder, Category.Document and Credential.Category, so the derived parent-Id properties
 * resolve. Folder names write back to GroupRepository only once IsLoaded is set; documents and
 * credentials are written only through their Save methods. A Document's Path is a display string
 * recomputed from its folder chain whenever several of its properties change. AppSettings is one
 * shared instance whose Path is read from and written to a JSON file.
 */
using Newtonsoft.Json;
using PasswordManager.Data.Repositories;
using PasswordManager.Services;
using RenneVan;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PasswordManager.Data
{
    // ========== main application settings ==========

    public class AppSettings
    {
        /// <summary>
        /// Save and Load both act on this shared object, whichever AppSettings they are called on.
        /// </summary>
        static AppSettings instance;

        /// <summary>
        /// Serialized under the JSON key "path"; the empty default stays until Load copies a stored
        /// value.
        /// </summary>
        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; } = "";

        public static AppSettings Instance()
        {
            // Created on the first call and never replaced afterwards.
            if (instance == null) { instance = new AppSettings(); }
            return instance;
        }

        /// <summary>
        /// Copies only Path; a new setting must be added here too, or Load will not carry it into
        /// the shared instance.
        /// </summary>
        internal void CopyFrom(AppSettings other)
        {
            Path = other.Path;
        }

        public void Save()
        {
            try
            {
                // Writes the shared instance with indentation; any I/O or serialization failure is
                // shown to the user instead of propagating.
                string json = JsonConvert.SerializeObject(instance, Formatting.Indented);
                System.IO.File.WriteAllText(AppPaths.AppSettingsPath, json);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, ex.Message, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        public void Load()
        {
            try
            {
                if (System.IO.File.Exists(AppPaths.AppSettingsPath))
                {
                    String json = System.IO.File.ReadAllText(AppPaths.AppSettingsPath);
                    // Copies into the existing instance rather than replacing it, so references
                    // obtained from Instance() stay valid.
                    instance.CopyFrom(JsonConvert.DeserializeObject<AppSettings>(json));
                }
                else
                {
                    // When no settings file exists yet, the current defaults are written so later
                    // loads find one.
                    Save();
                }
            }
            catch (Exception ex)
            {
                // Read or parse errors are reported and leave the current values in place.
                MessageBox.Show(ex.Message, Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }

    // =============================================================
    // ===================== Database Models ======================
    // =============================================================

    public class FolderNode : BindableBase
    {
        /// <summary>
        /// Derived from the Parent reference, not stored; a folder without a parent reports
        /// Guid.Empty. LoadTree relies on this value to decide which folders belong under which
        /// node.
        /// </summary>
        public Guid ParentId
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.Id;
                }

                return Guid.Empty;
            }
        }
        public Guid Id { get; set; } = Guid.Empty;
        public FolderNode Parent { get; set; }

        /// <summary>
        /// Public backing field for Name; writing it directly bypasses setProperty and the
        /// repository update.
        /// </summary>
        public string NameValue = "";

        public bool IsLoaded { get; set; }
        public bool IsModified { get; set; }

        public string Name
        {
            get { return NameValue; }
            set
            {
                setProperty(ref NameValue, value, nameof(Name));

                // Writes the new name through GroupRepository only after loading has finished, so
                // names assigned while the tree is built are not written back.
                if (IsLoaded)
                {
                    GroupRepository.Update(this);
                }
            }
        }

        bool isExpanded;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                setProperty(ref isExpanded, value, nameof(IsExpanded));
            }
        }


        /// <summary>
        /// Child folders and the documents directly in this folder, filled by LoadTree or
        /// LoadSubtree.
        /// </summary>
        public ObservableCollection<FolderNode> Folders { get; set; } = new ObservableCollection<FolderNode>();
        public ObservableCollection<Document> Documents { get; set; } = new ObservableCollection<Document>();


        /// <summary>
        /// Returns the folder that directly contains item, checking this folder's own lists first
        /// and then each subfolder depth-first, comparing by reference. For root &gt; A &gt; doc,
        /// root.FindNode(doc) returns A; null means item is nowhere in this subtree.
        /// </summary>
        public FolderNode FindNode(object item)
        {
            if (Folders.FirstOrDefault(x => x == item) != null)
            {
                return this;
            }

            if (Documents.FirstOrDefault(x => x == item) != null)
            {
                return this;
            }

            foreach (FolderNode child in Folders.Where(x => x != null))
            {
                FolderNode found = child.FindNode(item);

                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends depth-first into the caller's list: this folder's own documents first, then each
        /// subfolder's.
        /// </summary>
        internal void CollectDocuments(List<Document> documents)
        {
            foreach (Document document in Documents)
            {
                documents.Add(document);
            }

            foreach (FolderNode child in Folders)
            {
                child.CollectDocuments(documents);
            }
        }

        /// <summary>
        /// Builds the subtree under this node from a flat folder list, rescanning the whole list
        /// for each node. A folder matches when its ParentId, read from its current Parent, equals
        /// this Id, so it is only picked up if its Parent already reports this node's Id. Each
        /// match is recursed into before its documents, categories and credentials are read from
        /// the repositories.
        /// </summary>
        internal void LoadTree(List<FolderNode> folders)
        {
            foreach (FolderNode folder in folders.Where(x => x.ParentId == Id))
            {
                folder.Parent = this;
                Folders.Add(folder);
                folder.LoadTree(folders);

                foreach (Document document in RecordRepository.GetChildRecords(folder))
                {
                    folder.Documents.Add(document);
                    document.Folder = folder;

                    foreach (Category category in RecordSectionRepository.GetAllRecordSections(document))
                    {
                        document.Categories.Add(category);
                        category.Document = document;

                        foreach (Credential credential in FieldRepository.GetByParent(category))
                        {
                            category.Credentials.Add(credential);
                            credential.Category = category;

                            // A Value that does not parse as a GUID throws here; the message is
                            // shown and loading continues with the next credential.
                            try
                            {
                                // Binary-file credentials keep a GUID string in Value naming the
                                // stored file; Guid.Empty means no file, and the default
                                // StoredFile stays.
                                if (credential.isBinaryFile)
                                {
                                    var fileId = new Guid(credential.Value);

                                    if (Guid.Empty != fileId)
                                    {
                                        credential.Attachment = FilesRepos.itemDescriptionById(new Guid(credential.Value));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                    }

                }

                // Set last, so the Name setter does not write back while the folder is being
                // populated.
                folder.IsLoaded = true;
            }
        }

        /// <summary>
        /// Builds a breadcrumb from the root down by recursing through Parent; for Work containing
        /// Email, Email.GetPath() gives "Work &gt; Email".
        /// </summary>
        internal string GetPath()
        {
            string path = Name;

            if (Parent != null)
            {
                path = Parent.GetPath() + " > " + path;
            }

            return path;
        }


        /// <summary>
        /// Depth-first search by Id that includes this node itself; returns null when no folder in
        /// the subtree has folderId.
        /// </summary>
        internal FolderNode FindById(Guid folderId)
        {
            if (Id == folderId)
            {
                return this;
            }

            foreach (FolderNode child in Folders)
            {
                FolderNode found = child.FindById(folderId);

                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Loads the subtree by querying GroupRepository level by level instead of using a flat
        /// list. Each child folder's whole subtree is loaded before the next sibling, then this
        /// folder's documents are attached and filled through loadFromDb.
        /// </summary>
        internal void LoadSubtree()
        {
            foreach (FolderNode folder in GroupRepository.GetByParent(this))
            {
                Folders.Add(folder);

                folder.LoadSubtree();
            }

            foreach (Document document in RecordRepository.GetChildRecords(this))
            {
                Documents.Add(document);

                // Set before loadFromDb so the document's Path is computed from this folder.
                document.Folder = this;

                document.loadFromDb();
            }
        }
    }


    /// <summary>
    /// A record placed in a folder, made of Categories that hold Credentials.
    /// </summary>
    public class Document : BindableBase
    {
        FolderNode folderValue = null;
        /// <summary>
        /// Assigning the folder also recomputes Path, so this is enough to refresh the displayed
        /// location.
        /// </summary>
        public FolderNode Folder
        {
            get { return folderValue; }
            set
            {
                setProperty(ref folderValue, value, nameof(Folder));

                UpdatePath();
            }
        }
        /// <summary>
        /// Derived from Folder and Guid.Empty without one; independent of the stored ParentId
        /// property.
        /// </summary>
        public Guid FolderId
        {
            get
            {
                if (Folder != null)
                {
                    return Folder.Id;
                }

                return Guid.Empty;
            }
        }

        public string ItemHash { get; set; } = "";

        public string Name
        {
            get { return NameValue; }
            set
            {
                setProperty(ref NameValue, value, nameof(Name));
                
                UpdatePath();
            }
        }
        public string RecordType { get; set; } = "";

        public string Path
        {
            get { return PathValue; }
            set
            {
                setProperty(ref PathValue, value, nameof(Path));
            }
        }

        public string Notes
        {
            get { return NotesValue; }
            set
            {
                setProperty(ref NotesValue, value, nameof(Notes));
            }
        }

        public int Revision
        {
            get { return RevisionValue; }
            set
            {
                setProperty(ref RevisionValue, value, nameof(Revision));

                UpdatePath();
            }
        }

        /// <summary>
        /// One-based display of the zero-based Revision: Revision 0 gives "1".
        /// </summary>
        public String versionNumber { get { return (Revision + 1).ToString(); } }

        public Guid OriginalId {
            get { return OriginalIdValue; }
            set
            {
                setProperty(ref OriginalIdValue, value, nameof(OriginalId));

                UpdatePath();
            }
        }

        /// <summary>
        /// Defaults to the local time at construction.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;

        public bool IsDeleted
        {
            get { return IsDeletedValue; }
            set
            {
                setProperty(ref IsDeletedValue, value, nameof(IsDeleted));

                UpdatePath();
            }
        }

        public bool IsArchived
        {
            get { return IsArchivedValue; }
            set
            {
                setProperty(ref IsArchivedValue, value, nameof(IsArchived));
            }
        }

        public bool IsDraft
        {
            get { return IsDraftValue; }
            set
            {
                setProperty(ref IsDraftValue, value, nameof(IsDraft));
            }
        }

        /// <summary>
        /// Public backing fields for the properties above; assigning them directly skips
        /// setProperty and UpdatePath.
        /// </summary>
        public Guid OriginalIdValue = Guid.Empty;
        public string NameValue = "";
        public string PathValue = "";
        public string NotesValue = "";

        public Guid Id { get; set; } = Guid.Empty;
        public Guid ParentId { get; set; } = Guid.Empty;

        public ObservableCollection<Category> Categories { get; set; } = new ObservableCollection<Category>();
        public int RevisionValue = 0;
        public bool IsDeletedValue = false;
        public bool IsArchivedValue = false;
        public bool IsDraftValue = false;

        /// <summary>
        /// Persists this record through RecordRepository.UpdateRecord; no other member of this
        /// class writes to storage.
        /// </summary>
        public void Save()
        {
            RecordRepository.UpdateRecord(this);
        }

        /// <summary>
        /// Turns this document into a fresh, unsaved copy of a template: a new Id, the template
        /// name, one new Category per Section and one Credential with an empty Value per field.
        /// Existing categories are dropped from memory only, and SourceId keeps the link from each
        /// credential to the template field it came from.
        /// </summary>
        internal void ApplyTemplate(Vault template)
        {
            Id = Guid.NewGuid();
            Name = template.Name;

            Categories.Clear();

            foreach (Section section in template.Sections)
            {
                var category = new Category()
                {
                    Document = this,
                    Id = Guid.NewGuid(),
                    Name = section.Name,
                    Position = section.Position,
                };

                Categories.Add(category);

                foreach (FieldEditData field in section.Fields)
                {
                    var credential = new Credential()
                    {
                        Id = Guid.NewGuid(),
                        Category = category,
                        Title = field.Name,
                        ContentType = field.ContentType,
                        Notes = field.Note,
                        Value = "",
                        SourceId = field.FieldId,
                        IsRequired = field.IsRequired,
                    };

                    category.Credentials.Add(credential);
                }
            }
        }

        /// <summary>
        /// Path is the containing folder's breadcrumb, without the document name; with no folder
        /// the previous Path is kept.
        /// </summary>
        void UpdatePath()
        {
            if (folderValue != null)
            {
                Path = folderValue.GetPath();
            }
        }

        /// <summary>
        /// Appends categories and their credentials from the repositories and resolves binary-file
        /// attachments; Categories is not cleared first, so a second call adds the same entries
        /// again.
        /// </summary>
        internal void loadFromDb()
        {
            foreach (Category category in RecordSectionRepository.GetAllRecordSections(this))
            {
                Categories.Add(category);

                category.Document = this;

                foreach (Credential credential in FieldRepository.GetByParent(category))
                {
                    category.Credentials.Add(credential);

                    credential.Category = category;

                    try
                    {
                        if (credential.isBinaryFile)
                        {
                            // A non-GUID Value throws here; the message is shown and the remaining
                            // credentials still load.
                            var fileId = new Guid(credential.Value);

                            if (Guid.Empty != fileId)
                            {
                                credential.Attachment = FilesRepos.itemDescriptionById(new Guid(credential.Value));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A named, ordered group of credentials inside a document; DocumentId is Guid.Empty until
    /// Document is set.
    /// </summary>
    public class Category : BindableBase
    {
        public Guid Id { get; set; }
        public Document Document { get; set; }

        public ObservableCollection<Credential> Credentials { get; set; } = new ObservableCollection<Credential>();

        public Guid DocumentId
        {
            get
            {
                if (Document != null)
                {
                    return Document.Id;
                }

                return Guid.Empty;
            }
        }

        private string name = "";

        public string Name
        {
            get { return name; }
            set
            {
                setProperty(ref name, value, nameof(Name));
            }
        }

        private int position;

        public int Position
        {
            get { return position; }
            set
            {
                setProperty(ref position, value, nameof(Position));
            }
        }
    }

    /// <summary>
    /// One field of a document; ContentType decides how Value is read, with "BINARY_FILE" meaning
    /// Value holds the Id of a stored file.
    /// </summary>
    public class Credential : BindableBase
    {
        public Guid Id { get; set; } = Guid.Empty;

        public string TitleValue = "";
        public string ValueText = "";
        private bool isRequired;
        public string ContentType { get; set; } = "";
        public Guid SourceId { get; set; } = Guid.Empty;

        public string NotesValue = "";

        /// <summary>
        /// Starts as an empty StoredFile, so bindings have an object even when no file is attached.
        /// </summary>
        private StoredFile attachment = new StoredFile();

        public StoredFile Attachment
        {
            get { return attachment; }
            set
            {
                setProperty(ref attachment, value, nameof(Attachment));
            }
        }

        public Guid CategoryId
        {
            get
            {
                if (Category != null) { return Category.Id; }
                return Guid.Empty;
            }
        }

        public string Title
        {
            get { return TitleValue; }
            set
            {
                setProperty(ref TitleValue, value, nameof(Title));
            }
        }

        public string Value
        {
            get { return ValueText; }
            set
            {
                setProperty(ref ValueText, value, nameof(Value));
            }
        }

        public bool IsRequired
        {
            get { return isRequired; }
            set
            {
                setProperty(ref isRequired, value, nameof(IsRequired));
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison; any other content type, including different casing, is
        /// not a binary file.
        /// </summary>
        public bool isBinaryFile { get { return "BINARY_FILE" == ContentType; } }

        public string Notes
        {
            get { return NotesValue; }
            set
            {
                setProperty(ref NotesValue, value, nameof(Notes));
            }
        }

        /// <summary>
        /// Writes this credential through FieldRepository.Update; CategoryId stays Guid.Empty
        /// unless Category is set.
        /// </summary>
        public void Save()
        {
            FieldRepository.Update(this);
        }

        public Category Category { get; set; }
    }
    // ~~~~~~~~~~~~~~~~~~~~~~~~~ Database Models ~~~~~~~~~~~~~~~~~~~~~~~~~
}
