using Newtonsoft.Json;
using RenneVan;

namespace PasswordManager.Data
{
    public class DataCategory: FolderNode
    {
        public DataCategory()
        {
        }
    }
}
