using PasswordManager.Data.Repositories;
using System;
using System.Linq;

namespace PasswordManager.Data.Managers.Templates
{
    /// <summary>
    /// Static helpers that keep the template tables and the in-memory Vault/Section/FieldEditData
    /// graph in step; each write goes to the repository before the object graph changes.
    /// </summary>
    public class TemplateManager
    {
        public static void DeleteField(FieldEditData tf)
        {
            TemplateFieldRepository.Delete(tf.FieldId);
            tf.FieldType.Fields.Remove(tf);
            tf.FieldType = null;
        }

        public static void DeleteTemplate(Section t)
        {
            // ToList takes a copy because DeleteField removes each field from t.Fields while the
            // loop runs.
            foreach (FieldEditData field in t.Fields.ToList())
            {
                DeleteField(field);
            }
            // Fields are deleted before their section row so no field row is left pointing at a
            // removed section.
            TemplateSectionRepository.DeleteSection(t.Id);
            t.Vault.Sections.Remove(t);
            t.Vault = null;
        }

        public static void DeleteGroup(Vault tc)
        {
            // Copied for the same reason: DeleteTemplate removes each section from tc.Sections.
            foreach (Section section in tc.Sections.ToList())
            {
                DeleteTemplate(section);
            }
            // Unlike the other deletes, the Vault is not detached from any parent collection here.
            TemplateRepository.DeleteTemplate(tc.Id);
        }

        /// <summary>
        /// fieldType is stored in Title, placeholderText in Hint and placeholder in Note; helpText
        /// is never used.
        /// </summary>
        public static FieldEditData AddField(Section template, string FieldName, string fieldType = "TEXT", string helpText = "", string placeholderText = "", string placeholder = "")
        {
            FieldEditData newEntity = new FieldEditData
            {
                FieldId = System.Guid.NewGuid(),
                Name = FieldName,
                Title = fieldType,
                Hint = placeholderText,
                Note = placeholder,
                FieldType = template
            };

            TemplateFieldRepository.Insert(newEntity);
            // The object re-read from the database replaces the one built above, so only the
            // stored copy ends up in template.Fields.
            newEntity = TemplateFieldRepository.GetById(template, newEntity.FieldId);

            template.Fields.Add(newEntity);
            newEntity.FieldType = template;
            return newEntity;
        }

        public static Section AddTemplate(Vault tc, string TemplateName, int Index = -1)
        {
            // -1 means append: with 3 sections the new one gets Position 3, so positions here
            // start at 0.
            if (Index == -1)
            {
                Index = tc.Sections.Count;
            }
            Section newTemplate = new Section
            {
                Id = System.Guid.NewGuid(),
                Name = TemplateName,
                Vault = tc,
                Position = Index,
            };

            TemplateSectionRepository.InsertSection(newTemplate);
            newTemplate = TemplateSectionRepository.GetSectionById(tc, newTemplate.Id);

            tc.Sections.Add(newTemplate);
            newTemplate.Vault = tc;
            return newTemplate;
        }

        public static Vault AddGroup(string ResourceName)
        {
            Vault newTemplateCategory = new Vault
            {
                Id = System.Guid.NewGuid(),
                Name = ResourceName
            };

            TemplateRepository.InsertTemplate(newTemplateCategory);
            Vault savedTemplateCategory = TemplateRepository.GetTemplateById(newTemplateCategory.Id);

            // Every new group starts with one section named "_DEFAULT_".
            AddTemplate(savedTemplateCategory, "_DEFAULT_", -1);

            return savedTemplateCategory;
        }
    }
}
