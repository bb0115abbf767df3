/*
 * Builds and tears down templates (Vault), their sections, and their field definitions
 * (FieldEditData). Deletion cascades downward: DeleteTemplate calls DeleteSection for each
 * section, and DeleteSection calls DeleteField for each field. Each step deletes the row, unlinks
 * the object from its parent's list and clears its back reference. The Add methods insert a row,
 * read it back and attach that stored copy to the parent, and AddTemplate calls AddSection once on
 * the template it reads back.
 */
using PasswordManager.Data.Repositories;
using System.Linq;

namespace PasswordManager.Data.Managers.Templates
{
    public class TemplateManager
    {
        public static void DeleteField(FieldEditData field)
        {
            // Section is still used for the removal below, so it is cleared only afterward.
            TemplateFieldRepository.Delete(field.FieldId);
            field.Section.Fields.Remove(field);
            field.Section = null;
        }

        public static void DeleteSection(Section section)
        {
            // ToList takes a copy because DeleteField removes each field from section.Fields while
            // the loop runs.
            foreach (FieldEditData field in section.Fields.ToList())
            {
                DeleteField(field);
            }
            // The section row is deleted only after all of its fields, and its Vault link is read
            // before being cleared.
            TemplateSectionRepository.DeleteSection(section.Id);
            section.Vault.Sections.Remove(section);
            section.Vault = null;
        }

        public static void DeleteTemplate(Vault template)
        {
            // Copied for the same reason: DeleteSection removes each section from template.Sections.
            foreach (Section section in template.Sections.ToList())
            {
                DeleteSection(section);
            }
            TemplateRepository.DeleteTemplate(template.Id);
        }

        /// <summary>
        /// helpText is never used.
        /// </summary>
        public static FieldEditData AddField(Section section, string fieldName, string contentType = "TEXT", string helpText = "", string options = "", string note = "")
        {
            FieldEditData newField = new FieldEditData
            {
                FieldId = System.Guid.NewGuid(),
                Name = fieldName,
                ContentType = contentType,
                Options = options,
                Note = note,
                Section = section
            };

            TemplateFieldRepository.Insert(newField);
            // The object re-read from the database replaces the one built above, so only the
            // stored copy ends up in section.Fields.
            newField = TemplateFieldRepository.GetById(section, newField.FieldId);

            section.Fields.Add(newField);
            newField.Section = section;
            return newField;
        }

        public static Section AddSection(Vault template, string sectionName, int position = -1)
        {
            // -1 means append: with two sections already present, the new one gets Position 2, so
            // positions here start at 0.
            if (position == -1)
            {
                position = template.Sections.Count;
            }
            Section newSection = new Section
            {
                Id = System.Guid.NewGuid(),
                Name = sectionName,
                Vault = template,
                Position = position,
            };

            TemplateSectionRepository.InsertSection(newSection);
            newSection = TemplateSectionRepository.GetSectionById(template, newSection.Id);

            // The read-back section is the one added to the list, and its Vault link is set again.
            template.Sections.Add(newSection);
            newSection.Vault = template;
            return newSection;
        }

        public static Vault AddTemplate(string templateName)
        {
            Vault newTemplate = new Vault
            {
                Id = System.Guid.NewGuid(),
                Name = templateName
            };

            TemplateRepository.InsertTemplate(newTemplate);
            // AddSection receives the read-back template, so the default section joins
            // savedTemplate.Sections, which belongs to the object returned.
            Vault savedTemplate = TemplateRepository.GetTemplateById(newTemplate.Id);

            // Every new template starts with one section named "_DEFAULT_".
            AddSection(savedTemplate, "_DEFAULT_", -1);

            return savedTemplate;
        }
    }
}
