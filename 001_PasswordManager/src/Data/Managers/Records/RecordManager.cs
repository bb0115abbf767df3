/*
 * Creates, copies and deletes documents together with their sections (Category) and fields
 * (Credential). Each row is written through a repository, and the object read back is linked into
 * its parent's in-memory list. NewVersion builds on AddSection and FieldManager.AddField to copy a
 * document's sections and fields into a new revision. DeleteRecord removes rows bottom-up: fields,
 * then sections, then the document. MarkDeleted only flags the document.
 */
using System;
using PasswordManager.Data.Repositories;
using RenneVan;

namespace PasswordManager.Data.Managers.Records
{
    public class RecordManager
    {
        /// <summary>
        /// Copies a record as a draft, undeleted revision with Revision one higher, then copies its
        /// sections and fields as new rows.
        /// </summary>
        public static Document NewVersion(Document record)
        {
            // OriginalId points to the first document of a chain. A first copy of document A gets
            // A's Id, and a copy of that copy inherits A's Id rather than the intermediate copy's
            // Id.
            Guid startingRecord = Guid.Empty;

            // Will be set to anything else but Guid.Empty if this is a duplication of a duplication
            if (record.OriginalId == Guid.Empty)
            {
                startingRecord = record.Id;
            }
            else
            {
                startingRecord = record.OriginalId;
            }

            Document newRecord = new Document
            {
                Id = Guid.NewGuid(),
                OriginalId = startingRecord,
                Folder = record.Folder,
                CreatedAt = DateTime.Now,
                IsDeleted = false,
                Name = record.Name,
                ParentId = record.ParentId,
                Notes = record.Notes,
                RecordType = record.RecordType,
                Revision = record.Revision + 1,
                IsDraft = true,
                ItemHash = record.ItemHash
            };

            RecordRepository.InsertRecord(newRecord);
            newRecord = RecordRepository.GetRecordById(newRecord.Id);

            // Folder is set again on the object read back from the repository.
            newRecord.Folder = record.Folder;

            foreach (Category group in record.Categories)
            {
                Category newGroup = AddSection(newRecord, group.Name);

                foreach (Credential field in group.Credentials)
                {
                    // Attachment is not an AddField parameter, so it is copied onto the returned
                    // field afterward.
                    Managers.Field.FieldManager.AddField(newGroup, field.Title, field.ContentType, field.Value, field.Notes, field.IsRequired, field.SourceId).Attachment = field.Attachment;
                }
            }
            return newRecord;
        }

        /// <summary>
        /// Soft delete: only IsDeleted is set and saved; the rows stay in the database.
        /// </summary>
        public static void MarkDeleted(Document record)
        {
            record.IsDeleted = true;
            RecordRepository.UpdateRecord(record);
        }

        public static void DeleteRecord(Document record)
        {
            // Only database rows are deleted here; the document stays in its folder's Documents
            // list and its sections stay in record.Categories.
            foreach (Category g in record.Categories)
            {
                foreach (Credential field in g.Credentials)
                {
                    FieldRepository.Delete(field.Id);
                }
                RecordSectionRepository.DeleteRecordSection(g.Id);
            }
            // The document row is deleted last, after the field and section rows that belong to
            // it.
            RecordRepository.DeleteRecord(record.Id);
        }

        public static Document AddRecord(FolderNode recordCategory, string recordName, string recordType = "TEXT")
        {
            Document newRecord = new Document
            {
                Id = System.Guid.NewGuid(),
                Name = recordName,
                Folder = recordCategory,
                CreatedAt = DateTime.Now,
                RecordType = recordType
            };

            DateTime now = DateTime.Now;
            // ItemHash gets a hash of the current time plus a fresh Guid, so two records made
            // in the same instant still differ.
            newRecord.ItemHash = ValueConverter.ComputeHash(now.ToString() + Guid.NewGuid().ToString());

            RecordRepository.SaveRecord(newRecord);
            newRecord = RecordRepository.GetRecordById(newRecord.Id);

            recordCategory.Documents.Add(newRecord);
            newRecord.Folder = recordCategory;
            return newRecord;
        }

        public static Category AddSection(Document record, string groupName)
        {
            // Position is one-based: a document's first section gets 1, and its third gets 3.
            Category newGroup = new Category
            {
                Id = Guid.NewGuid(),
                Name = groupName,
                Document = record,
                Position = record.Categories.Count + 1,
            };

            RecordSectionRepository.InsertRecordSection(newGroup);
            // The section is read back with the record as context, then added to record.Categories
            // and linked back to the record.
            newGroup = RecordSectionRepository.GetRecordSectionById(record, newGroup.Id);

            record.Categories.Add(newGroup);

            newGroup.Document = record;
            return newGroup;
        }
    }
}
