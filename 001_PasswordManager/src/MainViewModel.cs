using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using PasswordManager.Data;
using PasswordManager.Data.Managers.Records;
using PasswordManager.Data.Repositories;
using PasswordManager.Services;
using PasswordManager.Windows;
using RenneVan;

namespace PasswordManager
{
    /// <summary>
    /// The open data file, its folder tree and the records of the selected folder. The file's path
    /// is the key the repositories encrypt with.
    /// </summary>
    public class MainViewModel : BindableBase
    {
        static MainViewModel instance;

        public static MainViewModel GetInstance()
        {
            if (instance == null) { instance = new MainViewModel(); }
            return instance;
        }

        public string FilePath { get; set; } = "";

        private FolderNode rootGroup = new FolderNode() { Id = Guid.Empty };
        /// <summary>
        /// The invisible root: top-level folders are stored with parent_id Guid.Empty.
        /// </summary>
        public FolderNode RootGroup
        {
            get { return rootGroup; }
            set { setProperty(ref rootGroup, value, nameof(RootGroup)); }
        }

        private bool isUnlocked;
        public bool IsUnlocked
        {
            get { return isUnlocked; }
            set { setProperty(ref isUnlocked, value, nameof(IsUnlocked)); }
        }

        private FolderNode selectedFolder;
        public FolderNode SelectedFolder
        {
            get { return selectedFolder; }
            set { setProperty(ref selectedFolder, value, nameof(SelectedFolder)); ApplyFilter(); }
        }

        private string filterText = "";
        public string FilterText
        {
            get { return filterText; }
            set { setProperty(ref filterText, value, nameof(FilterText)); ApplyFilter(); }
        }

        private Document selectedRecord;
        public Document SelectedRecord
        {
            get { return selectedRecord; }
            set { setProperty(ref selectedRecord, value, nameof(SelectedRecord)); }
        }

        /// <summary>
        /// The records of the selected folder and its subfolders whose name holds the filter text.
        /// </summary>
        public ObservableCollection<Document> FilteredRecords { get; } = new ObservableCollection<Document>();

        public void ApplyFilter()
        {
            FilteredRecords.Clear();
            if (SelectedFolder == null) return;
            List<Document> documents = new List<Document>();
            SelectedFolder.CollectDocuments(documents);
            foreach (Document document in documents.Where(x => x.Name.IndexOf(FilterText ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0))
            {
                FilteredRecords.Add(document);
            }
        }

        /// <summary>
        /// Opens the data file, creating its tables and signing it when it is new. False when the
        /// file belongs to another owner: it is then not used.
        /// </summary>
        public bool OpenDataFile(string path)
        {
            bool isNew = !File.Exists(path);
            SqliteDatabase db = SqliteDatabase.GetInstance();
            db.Open(path);
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `groups` (`id` TEXT PRIMARY KEY, `name` TEXT, `parent_id` TEXT)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `records` (`id` TEXT PRIMARY KEY, `name` TEXT, `type` TEXT, `parent_id` TEXT, `created_at` INTEGER, `notes` TEXT, `version` INTEGER, `original_id` TEXT, `is_deleted` INTEGER, `is_archive` INTEGER, `is_draft` INTEGER, `item_hash` TEXT)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `sections` (`id` TEXT PRIMARY KEY, `name` TEXT, `order` INTEGER, `record_id` TEXT)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `fields` (`id` TEXT PRIMARY KEY, `name` TEXT, `value` TEXT, `parent_id` TEXT, `type` TEXT, `template_id` TEXT, `is_required` INTEGER)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `files` (`id` TEXT PRIMARY KEY, `data` BLOB, `file_name` TEXT, `file_size` INTEGER)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `templates` (`id` TEXT PRIMARY KEY, `name` TEXT)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `template_sections` (`id` TEXT PRIMARY KEY, `name` TEXT, `order` INTEGER, `template_id` TEXT)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `template_fields` (`id` TEXT PRIMARY KEY, `name` TEXT, `parent_id` TEXT, `type` TEXT, `enums` TEXT, `description` TEXT, `is_required` INTEGER)");
            db.ExecuteSql("CREATE TABLE IF NOT EXISTS `info` (`var` TEXT PRIMARY KEY, `val` TEXT)");
            if (isNew)
            {
                db.ExecuteSqlWithParameters("INSERT INTO `info` (`var`, `val`) VALUES (@var, @val)",
                    new System.Collections.Specialized.NameValueCollection { { "@var", "db_owner" }, { "@val", "" } });
                DatabaseOwnerRepos.SetDatabaseOwner(path);
            }
            if (!DatabaseOwnerRepos.IsDatabaseOwner(path))
            {
                return false;
            }
            FilePath = path;
            return true;
        }

        /// <summary>
        /// Reads the folders level by level into a new RootGroup, each with its records.
        /// </summary>
        public void LoadRootGroup()
        {
            FolderNode root = new FolderNode() { Id = Guid.Empty };
            LoadFolders(root);
            RootGroup = root;
        }

        private void LoadFolders(FolderNode parent)
        {
            List<FolderNode> children = GroupRepository.GetByParent(parent);
            foreach (FolderNode child in children)
            {
                child.Parent = parent;
            }
            parent.LoadTree(children);
            foreach (FolderNode child in children)
            {
                LoadFolders(child);
            }
        }

        /// <summary>
        /// Edits a new revision of the record in RecordEditWindow. Confirmed, it takes the record's
        /// place; cancelled, it is dropped and the record stays as it was.
        /// </summary>
        public bool actionEditRecord(Document record)
        {
            if (record == null) return false;
            Document draft = RecordManager.NewVersion(record);
            RecordEditWindow window = new RecordEditWindow() { Owner = Application.Current.MainWindow };
            window.ViewModel.LoadRecord(draft);
            if (window.ShowDialog() != true)
            {
                RecordManager.DeleteRecord(draft);
                return false;
            }
            ConfirmNewVersion(record, draft);
            return true;
        }

        /// <summary>
        /// Stores the edited revision and archives the record it replaces, where historyRecords
        /// finds it.
        /// </summary>
        public void ConfirmNewVersion(Document record, Document draft)
        {
            draft.IsDraft = false;
            draft.Save();
            foreach (Credential field in draft.Categories.SelectMany(x => x.Credentials))
            {
                field.Save();
            }
            record.OriginalId = draft.OriginalId;
            record.IsArchived = true;
            record.Save();
            FolderNode folder = record.Folder;
            if (folder != null && folder.Documents.Contains(record))
            {
                folder.Documents[folder.Documents.IndexOf(record)] = draft;
            }
            ApplyFilter();
            SelectedRecord = draft;
        }
    }
}
