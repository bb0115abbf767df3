/*
 * Exercises the password manager's data layer against a new SQLite data file for each test
 * instance, created in its own temp folder. The constructor resets the process-wide MainViewModel
 * and opens that file. The helpers store a "Login" template, save a record from it through the
 * Windows editor view model, and flatten a record's stored sections and fields into strings that
 * can be compared. Because the model and the database are shared singletons, the tests rely on
 * that reset and on running one at a time.
 */
using System;
using System.IO;
using System.Linq;
using PasswordManager;
using PasswordManager.Data;
using PasswordManager.Data.Managers.Field;
using PasswordManager.Data.Managers.Groups;
using PasswordManager.Data.Managers.Records;
using PasswordManager.Data.Managers.Templates;
using PasswordManager.Data.Repositories;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit never runs two tests of one collection at the same time, which keeps these tests from
    /// racing on the shared MainViewModel and SqliteDatabase instances.
    /// </summary>
    [Collection("password")]
    public class PasswordManagerTests
    {
        /// <summary>
        /// GetInstance hands every test instance the same object, so anything a test leaves in it
        /// stays unless the constructor replaces it.
        /// </summary>
        private readonly MainViewModel model = MainViewModel.GetInstance();
        /// <summary>
        /// A Guid in the folder name gives each test instance a data file of its own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pm-" + Guid.NewGuid());
        private readonly string path;

        public PasswordManagerTests()
        {
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, "secrets.db");
            // A fresh root with Guid.Empty is set before the file opens, so folders from an
            // earlier test never appear in RootGroup.Folders.
            model.RootGroup = new FolderNode() { Id = Guid.Empty };
            // Every test needs the new file to open; a false result fails the test here, before
            // its body runs.
            Assert.True(model.OpenDataFile(path));
        }

        /// <summary>
        /// A template "Login" with a required text field and a password field in its own section.
        /// </summary>
        private static Vault StoreTemplate()
        {
            Vault template = TemplateManager.AddTemplate("Login");
            // A new template is expected to come with exactly one section, its default one; Single
            // throws otherwise.
            Section defaultSection = template.Sections.Single();
            FieldEditData user = TemplateManager.AddField(defaultSection, "User", "TEXT");
            user.IsRequired = true;
            // Setting IsRequired alone changes only the object, and Update writes the flag to the
            // store that SaveRecord and the read-back tests use.
            TemplateFieldRepository.Update(user);
            Section secret = TemplateManager.AddSection(template, "Secret");
            TemplateManager.AddField(secret, "Password", "PASSWORD");
            return template;
        }

        private static Document SaveFromTemplate(FolderNode target, string user, string password)
        {
            // A separate editor view model; CurrentNode decides which folder the saved record
            // lands in.
            var editor = new PasswordManager.Windows.ViewModels.MainViewModel() { CurrentNode = target };
            editor.LoadVaults();
            // Single throws if a test has stored the "Login" template twice, so each test calls
            // StoreTemplate at most once.
            editor.SelectedVault = editor.Vaults.Single(x => x.Name == "Login");
            var fields = editor.NewRecord.Categories.SelectMany(x => x.Credentials).ToList();
            fields.Single(x => x.Title == "Password").Value = password;
            // A null user leaves the required field empty, which the test for refusal relies on.
            if (user != null) fields.Single(x => x.Title == "User").Value = user;
            return editor.SaveRecord();
        }

        private static string[] StoredValues(Document record)
        {
            // Sections are taken in Position order and their fields flattened as
            // "Section/Title=Value", for example "Secret/Password=s3cret"; the default section
            // reads back with the name "_DEFAULT_".
            return RecordSectionRepository.GetAllRecordSections(record).OrderBy(x => x.Position)
                .SelectMany(section => FieldRepository.GetByParent(section).Select(field => section.Name + "/" + field.Title + "=" + field.Value))
                .ToArray();
        }

        [Fact]
        public void NewDataFileIsSignedForItsOwnPathOnly()
        {
            Assert.Equal(path, model.FilePath);
            // Ownership is bound to the exact path, so a second name in the same folder is not an
            // owner.
            Assert.True(DatabaseOwnerRepos.IsDatabaseOwner(path));
            Assert.False(DatabaseOwnerRepos.IsDatabaseOwner(Path.Combine(folder, "other.db")));

            // The shared database is closed before the copy, so the file is copied while no
            // connection is using it.
            PasswordManager.Services.SqliteDatabase.GetInstance().Close();
            string copy = Path.Combine(folder, "copy.db");
            File.Copy(path, copy);
            // A byte-for-byte copy under another name is refused, because the signature belongs to
            // the original path.
            Assert.False(model.OpenDataFile(copy));
            var db = PasswordManager.Services.SqliteDatabase.GetInstance();
            db.Open(Path.Combine(folder, "missing", "secrets.db"));
            // Opening under a folder that does not exist leaves a non-empty Error rather than
            // throwing.
            Assert.NotEqual("", db.Error);
            // Reopening the original file leaves the model on this test's own data file.
            Assert.True(model.OpenDataFile(path));
        }

        [Fact]
        public void FoldersAreCreatedRenamedAndDeletedWithTheirRecords()
        {
            FolderNode work = GroupManager.newCategory("Work");
            FolderNode mail = GroupManager.AddChildGroup(work, "Mail");
            StoreTemplate();
            Document record = SaveFromTemplate(mail, "me", "pw");

            // Only the Name setters run here; no save call follows, yet the repository is expected
            // to return the new names.
            work.Name = "Office";
            mail.Name = "Post";

            Assert.Equal("Office", GroupRepository.GetById(work.Id).Name);
            FolderNode storedMail = Assert.Single(GroupRepository.GetByParent(work));
            Assert.Equal("Post", storedMail.Name);
            // The root keeps the very instance newCategory returned, not a copy read back from
            // storage.
            Assert.Same(work, Assert.Single(model.RootGroup.Folders));

            // Deleting the top folder is expected to remove its child folder, the record in that
            // child and the record's sections as well.
            GroupManager.DeleteGroup(work);

            Assert.Empty(model.RootGroup.Folders);
            Assert.Null(GroupRepository.GetById(work.Id));
            Assert.Null(GroupRepository.GetById(mail.Id));
            Assert.Null(RecordRepository.GetRecordById(record.Id));
            Assert.Empty(RecordSectionRepository.GetAllRecordSections(record));
        }

        [Fact]
        public void RecordFromTemplateIsSavedOnlyWithRequiredFieldsAndReadsBack()
        {
            FolderNode work = GroupManager.newCategory("Work");
            StoreTemplate();

            // SaveRecord answers null when the required field is empty, and nothing is stored.
            Assert.Null(SaveFromTemplate(work, null, "pw"));
            Assert.Empty(RecordRepository.GetChildRecords(work));

            Document record = SaveFromTemplate(work, "me@example.com", "s3cret");

            Document stored = Assert.Single(RecordRepository.GetChildRecords(work));
            Assert.Equal("Login", stored.Name);
            Assert.Equal(new[] { "_DEFAULT_/User=me@example.com", "Secret/Password=s3cret" }, StoredValues(stored));
            // The folder's Documents list holds the same object SaveRecord returned.
            Assert.Same(record, Assert.Single(work.Documents));
        }

        [Fact]
        public void EditSavesANewRevisionAndKeepsTheEarlierInHistory()
        {
            FolderNode work = GroupManager.newCategory("Work");
            StoreTemplate();
            Document record = SaveFromTemplate(work, "me", "old");
            // SelectedFolder is set so that FilteredRecords reflects this folder when it is
            // checked after the edit.
            model.SelectedFolder = work;

            Document draft = RecordManager.NewVersion(record);
            draft.Name = "Mail login";
            draft.Categories.SelectMany(x => x.Credentials).Single(x => x.Title == "Password").Value = "new";
            // The draft takes the record's place: the current row has the draft's Id and revision
            // 1, and the original Id with the old password moves to history.
            model.ConfirmNewVersion(record, draft);

            Document current = Assert.Single(RecordRepository.GetChildRecords(work));
            Assert.Equal(draft.Id, current.Id);
            Assert.Equal("Mail login", current.Name);
            Assert.Equal(1, current.Revision);
            Assert.Equal(new[] { "_DEFAULT_/User=me", "Secret/Password=new" }, StoredValues(current));
            Document earlier = Assert.Single(RecordRepository.historyRecords(current));
            Assert.Equal(record.Id, earlier.Id);
            Assert.Equal(new[] { "_DEFAULT_/User=me", "Secret/Password=old" }, StoredValues(earlier));
            Assert.Same(draft, Assert.Single(model.FilteredRecords));

            // MarkDeleted takes the current revision out of the folder's child records.
            RecordManager.MarkDeleted(draft);
            Assert.Empty(RecordRepository.GetChildRecords(work));
        }

        [Fact]
        public void TemplatesSectionsAndFieldsReadBackAsEdited()
        {
            Vault template = StoreTemplate();
            Section secret = template.Sections.Single(x => x.Name == "Secret");
            FieldEditData pin = TemplateManager.AddField(secret, "PIN", "TEXT");
            pin.Options = "1, 2";
            pin.Note = "bank";
            TemplateFieldRepository.Update(pin);

            Vault stored = TemplateRepository.GetAllTemplates().Single();
            Section storedSecret = TemplateSectionRepository.GetAllSections(stored).Single(x => x.Name == "Secret");
            FieldEditData storedPin = TemplateFieldRepository.GetAllByParent(storedSecret).Single(x => x.Name == "PIN");
            Assert.Equal(new[] { "Password", "PIN" }, TemplateFieldRepository.GetAllByParent(storedSecret).Select(x => x.Name).OrderBy(x => x));
            // Content type, options and note are compared as one tuple, so a mismatch shows all
            // three values together.
            Assert.Equal(("TEXT", "1, 2", "bank"), (storedPin.ContentType, storedPin.Options, storedPin.Note));

            TemplateManager.DeleteField(pin);
            Assert.Equal("Password", Assert.Single(TemplateFieldRepository.GetAllByParent(storedSecret)).Name);

            // Deleting the template is expected to remove its sections and their fields with it.
            TemplateManager.DeleteTemplate(template);
            Assert.Empty(TemplateRepository.GetAllTemplates());
            Assert.Empty(TemplateSectionRepository.GetAllSections(template));
            Assert.Empty(TemplateFieldRepository.GetAllByParent(storedSecret));
        }

        [Fact]
        public void AttachedFileRoundTrips()
        {
            // The bytes include 0 and values above 127, so text-based handling of the content
            // would alter them.
            byte[] content = { 0, 1, 2, 250, 255 };
            StoredFile file = new StoredFile() { Id = Guid.NewGuid(), FileName = "key.bin", Size = content.Length, Content = content };

            FilesRepos.InsertFile(file);

            StoredFile stored = FilesRepos.GetFileById(file.Id);
            // Size comes back as a long, hence 5L for the five bytes.
            Assert.Equal(("key.bin", 5L), (stored.FileName, stored.Size));
            Assert.Equal(content, stored.Content);
            Assert.Equal("key.bin", FilesRepos.itemDescriptionById(file.Id).FileName);
        }
    }
}
