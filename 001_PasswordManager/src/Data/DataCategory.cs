/*
 * Declares DataCategory as a FolderNode subclass that adds no members of its own.
 */
namespace PasswordManager.Data
{
    public class DataCategory: FolderNode
    {
        public DataCategory()
        {
        }
    }
}
