/*
 * Deletes folder trees and creates folders, applying each change both to the repository and to the
 * in-memory tree whose top level is MainViewModel's RootGroup.Folders. DeleteGroup works
 * depth-first: it deletes each document through RecordManager, then each subfolder, then detaches
 * the folder from its parent, or from the root list when it has no parent. newCategory and
 * AddChildGroup insert a row, read it back, mark it IsLoaded and attach it to the tree.
 */
using PasswordManager.Data.Repositories;
using System;
using System.Linq;

namespace PasswordManager.Data.Managers.Groups
{
    public class GroupManager
    {
        // Delete all records in Category and deep delete sub-categories.
        public static void DeleteGroup(FolderNode category)
        {
            foreach (Document record in category.Documents)
            {
                Records.RecordManager.DeleteRecord(record);
            }

            // ToList copies the subfolders because, when cat.Parent is this folder, the recursive
            // call removes cat from this same Folders list.
            foreach (FolderNode cat in category.Folders.ToList())
            {
                DeleteGroup(cat);
                GroupRepository.Delete(cat.Id);
            }

            category.Folders.Clear();

            if (category.Parent != null)
            {
                category.Parent.Folders.Remove(category);
            }
            else
            {
                MainViewModel.GetInstance().RootGroup.Folders.Remove(category);
            }

            GroupRepository.Delete(category.Id);
        }

        /// <summary>
        /// Always creates a top-level category under the root group.
        /// </summary>
        public static DataCategory newCategory(string categoryName)
        {
            DataCategory newCategory = new DataCategory
            {
                Id = Guid.NewGuid(),
                Name = categoryName,
                Parent = null
            };

            CategoriesRepos.InsertCategory(newCategory);
            newCategory = CategoriesRepos.GetCategoryById(newCategory.Id);
            newCategory.IsLoaded = true;

            MainViewModel.GetInstance().RootGroup.Folders.Add(newCategory);

            return newCategory;
        }

        public static FolderNode AddChildGroup(FolderNode parentCategory, string categoryName)
        {
            FolderNode newCategory = new FolderNode
            {
                Id = Guid.NewGuid(),
                Name = categoryName,
                Parent = parentCategory
            };

            GroupRepository.Insert(newCategory);
            newCategory = GroupRepository.GetById(newCategory.Id);
            // IsLoaded is set on the read-back object, since that object replaces the one built
            // above.
            newCategory.IsLoaded = true;

            // A null parent makes the folder top-level under RootGroup, as newCategory does.
            if (parentCategory != null)
            {
                newCategory.Parent = parentCategory;
                parentCategory.Folders.Add(newCategory);
            }
            else
            {
                MainViewModel.GetInstance().RootGroup.Folders.Add(newCategory);
            }

            return newCategory;
        }
    }
}
