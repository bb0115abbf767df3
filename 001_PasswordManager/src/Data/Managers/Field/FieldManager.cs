/*
 * Creates and deletes a category's credential rows, keeping the stored row and the in-memory
 * category.Credentials list in step.
 */
using PasswordManager.Data.Repositories;
using System;

namespace PasswordManager.Data.Managers.Field
{
    public class FieldManager
    {
        public static void DeleteField(Credential field)
        {
            FieldRepository.Delete(field.Id);
            // field.Category is still needed here, so it is cleared only after the removal;
            // clearing it first would leave nothing to remove the field from.
            field.Category.Credentials.Remove(field);
            field.Category = null;
        }

        public static Credential AddField(Category category, string title, string contentType = "TEXT", string value = "", string notes = "", bool isRequired = false, Guid? sourceId = null)
        {
            Credential newEntity = new Credential
            {
                Id = Guid.NewGuid(),
                Title = title,
                ContentType = contentType,
                Value = value,
                Category = category,
                IsRequired = isRequired,
                Notes = notes,
                SourceId = sourceId ?? Guid.Empty
            };

            FieldRepository.Insert(newEntity);
            // The object read back from the repository replaces the one built above, so the list
            // receives the stored copy and its Category is set again; a null sourceId was stored
            // as Guid.Empty.
            newEntity = FieldRepository.GetById(category, newEntity.Id);

            category.Credentials.Add(newEntity);
            newEntity.Category = category;
            return newEntity;
        }
    }
}
